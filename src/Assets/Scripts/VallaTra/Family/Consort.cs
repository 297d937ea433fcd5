/*
 * Marks a world object as a possible consort and turns it into the player's family companion. If
 * the skill data already holds a consort, Start converts this object at once using the first
 * consort's stats. Otherwise it shows fx and lets the player's trigger contact toggle the
 * FamilyController's make-family button, whose click later calls MakeFamilyConsort on this object.
 */
using VallaTra.Game;
using VallaTra.Skills;
using System.Linq;
using UnityEngine;

namespace VallaTra.Family
{
    public class Consort : MonoBehaviour
    {
        public GameObject fx;

        private FamilyController family;

        private void Start()
        {
            if (!Data.GameData.Instance.skillData.HasNoCosort)
            {
                MakeFamilyConsort(Data.GameData.Instance.skillData.GetCharsOfType(SkillData.CharType.Consort).FirstOrDefault());
            }
            else
            {
                fx.SetActive(true);
                family = FindObjectOfType<FamilyController>();
            }
        }

        public void MakeFamilyConsort(SkillData.CharacterSkills stats)
        {
            // Components are added only when missing, so calling this again does not stack
            // duplicates.
            if (!gameObject.GetComponent<ConsortFamily>())
            {
                gameObject.AddComponent<ConsortFamily>();
            }

            if (!gameObject.GetComponent<SkillUpgrade>())
            {
                gameObject.AddComponent<SkillUpgrade>();
            }

            gameObject.GetComponent<SkillUpgrade>().Setup(stats);

            Bot bot = GetComponent<Bot>();

            if (bot != null)
            {
                // Only a bot owned by a LevelDependentSpawner is unregistered and has its Bot
                // component destroyed; other bots keep theirs.
                LevelDependentSpawner spawner = bot.spawner as LevelDependentSpawner;
                if (spawner != null)
                {
                    spawner.RemoveFromSpawner(bot);

                    Destroy(bot);
                }
            }

            Destroy(fx);
            // Removing this component ends the trigger handling, so the make-family button is no
            // longer offered for this object.
            Destroy(this);
        }

        private void OnTriggerEnter(Collider other)
        {
            Player player = other.transform.GetComponentInParent<Player>();
            if (player != null)
            {
                if (family != null)
                {
                    family.ActivateButtonMakeFamily(true, this);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            Player player = other.transform.GetComponentInParent<Player>();
            if (player != null)
            {
                if (family != null)
                {
                    family.ActivateButtonMakeFamily(false);
                }
            }
        }
    }
}
