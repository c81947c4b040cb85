/*
 * Names three values; Default is -1 and the others count from zero.
 */
namespace PMPEditor
{
	public enum UnknownEnum
	{
		Default = -1,
		Bicycle = 0,
		Test = 1
	}
}
