using PABCSystem;

namespace PABCExtensions_implementation______
{
	//
	// Это некоторый внутренний класс, используется как контейнер для статических полей
	// подпрограммы PABCExtensions_implementation______
	//
	public class PABCExtensions_implementation______
	{
		/// <summary>
		/// This is called once from test.InitializeRuntime and has nothing to set up.
		/// </summary>
		public static void Initialize()
		{
		}
	};
}
