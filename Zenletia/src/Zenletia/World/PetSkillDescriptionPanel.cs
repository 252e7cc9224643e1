using UnityEngine;
using Zenletia.Model;

namespace Zenletia.World
{
    /// <summary>
    /// Lists a pet's skills on rows "Skill1" to "SkillN" under this object, each with an "Icon"
    /// sprite and a "Text" label holding the skill's description with its value.
    /// </summary>
    public class PetSkillDescriptionPanel : MonoBehaviour
    {
        /// <summary>
        /// Fills the first rowCount rows with the pet's skills at the player's level of that pet;
        /// rows beyond the pet's skills are hidden.
        /// </summary>
        public void Init(int petNum, int rowCount)
        {
            Pet pet = PetInspector.instance.GetPetInfo(petNum, true);
            PetSkill[] skills = pet.petSkills;

            for (int i = 0; i < rowCount; i++)
            {
                Transform row = transform.Find("Skill" + (i + 1));
                if (row == null)
                {
                    continue;
                }

                if (skills == null || i >= skills.Length || skills[i] == null)
                {
                    row.gameObject.SetActive(false);
                    continue;
                }

                row.gameObject.SetActive(true);
                row.Find("Icon").GetComponent<UISprite>().spriteName = skills[i].spriteName;
                double point = PetInspector.instance.GetPetSkillPoint(petNum, i, false);
                string description = string.IsNullOrEmpty(skills[i].description) ? string.Empty : I2.Loc.ScriptLocalization.Get(skills[i].description);
                row.Find("Text").GetComponent<UILabel>().text = string.Format(description, point);
            }
        }
    }
}
