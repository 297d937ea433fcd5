/*
 * Holds scene references for a night sky material, a light, the water renderer and its day and
 * night water materials; Start performs no work.
 */
using VallaTra.Skills;
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Game
{
    public class DayTimeController : MonoBehaviour
    {
       public Material nightSky;
            
       public Light light;
       public MeshRenderer water;
       public Material dayWater, nightWater;


        private void Start()
        {
        }
    }
}
