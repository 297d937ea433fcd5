/*
 * Spawns the player's family at scene start: a consort beside the player unless the skill data
 * says there is none, and one baby per baby entry, each set up with its own skill record. Start
 * first gathers the player transform, the skill data and the scene's LevelDependentSpawner, and
 * both spawn methods use them, so the spawns must come after those lookups.
 */
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VallaTra.Family
{
    public class FamilySpawner : MonoBehaviour
    {
        Transform player;
        const string CONSORT = "Consort";
        const string BABY = "Baby";
        private SkillData skillData;
        private LevelDependentSpawner spawner;

        private void Start()
        {
            player = GameState.instance.player.transform;
            skillData = GameData.Instance.skillData;
            spawner = FindObjectOfType<LevelDependentSpawner>();
            if (!skillData.HasNoCosort)
            {
                // Only the first consort entry is used, and an empty list passes null to Setup.
                SpawnConsort(skillData.GetCharsOfType(SkillData.CharType.Consort), spawner);
            }
            SpawnBabies(skillData.GetCharsOfType(SkillData.CharType.Baby));
        }

        private void SpawnBabies(List<SkillData.CharacterSkills> list)
        {
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    SpawnBaby(list[i]);
                }
            }
        }

        void SpawnConsort(List<SkillData.CharacterSkills> list, LevelDependentSpawner spawner)
        {
            // The consort is placed 2 units to the player's right.
            GameObject consort = spawner.Spawn(player.transform.position + Vector3.right * 2f, CONSORT);
            consort.GetComponent<SkillUpgrade>().Setup(list.FirstOrDefault());
        }

        internal void SpawnBaby(SkillData.CharacterSkills babySkills)
        {
            // Babies land a random 1 to 4 units left of the player, and each loses its Bot
            // component right after its skills are set up.
            GameObject baby = spawner.SpawnBaby(player.transform.position + Vector3.left * Random.Range(1f, 4f), BABY);
            baby.GetComponent<SkillUpgrade>().Setup(babySkills);
            Bot bot = baby.GetComponent<Bot>();
            Destroy(bot);
        }
    }
}
