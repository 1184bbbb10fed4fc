/*
 * Gives each T one shared instance, kept in a nested class's static field.
 */
namespace NorvaLin
{
	public abstract class TTPSingletonBase<T> where T : class,new() 
	{
		protected TTPSingletonBase()
		{
		}
		
		private  class Nested
		{
			internal static readonly T instance = new T ();
		}
		
		public static T SharedInstance()
		{
			return Nested.instance;
		}        
	}    
}
