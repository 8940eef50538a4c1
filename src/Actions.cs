using System;

namespace Alririo
{
	public static class Actions
	{
		public static void Nop()
		{
		} // Nop

		public static void Nop<T>(T a)
		{
		} // Nop

		/// <summary>
		/// Wraps the action so it can be used where a bool delegate is expected; the fixed result
		/// is returned after the action runs.
		/// </summary>
		public static Func<bool> AsPredicate(this Action action, bool result = false)
		{
			return () =>
			{
				action(); return result;
			};
		} // func AsPredicate
	} // class Actions
} // namespace Alririo
