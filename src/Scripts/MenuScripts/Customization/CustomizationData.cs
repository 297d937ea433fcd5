/*
 * Asset holding the player's customization state: first-launch and tutorial flags, the skin and
 * magic item lists with their bought flags and prices, the selected index into each list, and an
 * eleven-field Phenotype. CreateAssetMenu adds it to the editor's Create menu under Data.
 */
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    [CreateAssetMenu(fileName = "Customization Data", menuName = "Data/Customization Data", order = 2)]
    public class CustomizationData : ScriptableObject
    {
        public bool firstLaunch;
        public bool showTutorial;
        public Skin[] skins;
        public Dress[] magic;

        public Phenotype phenotype;

        public int skinCurrentIndex;
        public int magicCurrentIndex;

        [System.Serializable]
        public class Phenotype
        {
            public int fennec;
            public int snow;
            public int cheeks;
            public int bigEyes;
            public int frontFeetWide;
            public int backFeetWide;
            public int thickTail;
            public int thinTail;
            public int bellyWide;
            public int maneWolf;
            public int neck;

            public Phenotype()
            {

            }

            public Phenotype(Phenotype other)
            {
                SetValues(other);
            }

            /// <summary>
            /// Copies every field one by one; a new Phenotype field must be added here, or copies
            /// made through the copy constructor will miss it.
            /// </summary>
            public void SetValues(Phenotype other)
            {
                fennec = other.fennec;
                snow = other.snow;
                cheeks = other.cheeks;
                bigEyes = other.bigEyes;
                frontFeetWide = other.frontFeetWide;
                backFeetWide = other.backFeetWide;
                thickTail = other.thickTail;
                thinTail = other.thinTail;
                bellyWide = other.bellyWide;
                maneWolf = other.maneWolf;
                neck = other.neck;
            }
        }
    }
}
