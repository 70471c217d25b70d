/*
 * Holds references to two labels for a skill title and skill text, with no behavior.
 */
using UnityEngine;

public class InSummonAnimKey : MonoBehaviour
{
    public UILabel Skill_TitleTxt;
    public UILabel Skill_InfoTxt;
}
