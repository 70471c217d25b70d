/*
 * Five internal states numbered 0 to 4, with InArray as the default.
 */
namespace LitJson
{
	internal enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
