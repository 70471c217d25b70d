using System;

/// <summary>
/// 인스펙터 장식이 나타나는 모드.
/// </summary>
public enum NHInspectorDecoratorEnableType
{
	EditorMode,
	PlayMode,
	Both,
}

/// <summary>
/// 구분선의 모양.
/// </summary>
public enum NHIDSeparatorType
{
	Line,
	Label,
	ShadowLabel,
}

/// <summary>
/// 인스펙터 장식 : 필드 앞의 구분선(제목)이나, 이름이 가리키는 메소드를 부르는 버튼.
/// 에디터에서만 쓰이며 실행 중의 동작에는 영향이 없습니다.
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
public class NHInspectorDecoratorAttribute : Attribute
{
	/// <summary>구분선 장식인가.</summary>
	public readonly bool isSeparator;
	/// <summary>구분선 제목.</summary>
	public readonly string title;

	/// <summary>버튼이 부를 메소드 이름.</summary>
	public readonly string methodName;
	/// <summary>버튼 뒤에 원래 필드도 그리는가.</summary>
	public readonly bool drawField;
	public readonly NHInspectorDecoratorEnableType enableType = NHInspectorDecoratorEnableType.Both;

	public string separatorColor = "white";
	public NHIDSeparatorType separatorType = NHIDSeparatorType.Line;
	public string buttonLabel;

	/// <summary>구역 끝 표시.</summary>
	public NHInspectorDecoratorAttribute()
	{
	}

	public NHInspectorDecoratorAttribute(bool isSeparator, string title)
	{
		this.isSeparator = isSeparator;
		this.title = title;
	}

	public NHInspectorDecoratorAttribute(string methodName, bool drawField, NHInspectorDecoratorEnableType enableType)
	{
		this.methodName = methodName;
		this.drawField = drawField;
		this.enableType = enableType;
		this.buttonLabel = methodName;
	}
}
