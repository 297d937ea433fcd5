/*
 * Base component holding the Spawner that bots return themselves to.
 */
#region

using UnityEngine;
using UnityEngine.AI;

#endregion

namespace VallaTra.Game
{
	public class Bot : MonoBehaviour
	{
		[ReadOnly] public Spawner spawner;
	}
}
