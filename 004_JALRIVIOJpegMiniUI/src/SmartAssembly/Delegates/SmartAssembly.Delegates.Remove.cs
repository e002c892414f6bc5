/*
 * Delegate type that maps an integer argument to a string result.
 */
namespace SmartAssembly.Delegates
{
	public delegate string GetString(int i);
}
