using System;

/// <summary>
/// 창에 넘기는 인자 하나를 선언 타입과 함께 싼다. NHGUIWindow 가 ShowWindow 를 찾을 때 value 의 실제 타입 대신
/// type 으로 맞추고, value 를 넘긴다 (null 이나 파생 타입을 넘길 때).
/// </summary>
public interface ITypeValuePair
{
	Type type { get; }
	object value { get; }
}
