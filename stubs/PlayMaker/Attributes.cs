// Stand-in for PlayMaker (HutongGames.PlayMaker): the attributes that describe actions and their fields in the editor.
using System;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Only two of PlayMaker's action categories are defined here, and UIHint below keeps only two
	/// of its many hints.
	/// </summary>
	public enum ActionCategory
	{
		Audio,
		Effects
	}

	public enum UIHint
	{
		Animation,
		Variable
	}

	public sealed class ActionCategoryAttribute : Attribute
	{
		private readonly string m_Category;

		public ActionCategoryAttribute(string category)
		{
			m_Category = category;
		}

		public ActionCategoryAttribute(ActionCategory category)
		{
			m_Category = category.ToString();
		}
	}

	public sealed class TooltipAttribute : Attribute
	{
		private readonly string m_Text;

		public TooltipAttribute(string text)
		{
			m_Text = text;
		}
	}

	public sealed class TitleAttribute : Attribute
	{
		private readonly string m_Text;

		public TitleAttribute(string text)
		{
			m_Text = text;
		}
	}

	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	public sealed class UIHintAttribute : Attribute
	{
		private readonly UIHint m_Hint;

		public UIHintAttribute(UIHint hint)
		{
			m_Hint = hint;
		}
	}

	public sealed class HasFloatSliderAttribute : Attribute
	{
		private readonly float m_MinValue;
		private readonly float m_MaxValue;

		public HasFloatSliderAttribute(float minValue, float maxValue)
		{
			m_MinValue = minValue;
			m_MaxValue = maxValue;
		}
	}

	public sealed class ObjectTypeAttribute : Attribute
	{
		private readonly Type m_ObjectType;

		public ObjectTypeAttribute(Type objectType)
		{
			m_ObjectType = objectType;
		}
	}

	public sealed class CheckForComponentAttribute : Attribute
	{
		private readonly Type m_Type;

		public CheckForComponentAttribute(Type type)
		{
			m_Type = type;
		}
	}
}
