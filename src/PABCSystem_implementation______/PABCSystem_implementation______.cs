using PABCSystem;

namespace PABCSystem_implementation______
{
	//
	// Это некоторый внутренний класс, используется как контейнер для статических полей
	// подпрограммы PABCSystem_implementation______
	//
	public class PABCSystem_implementation______
	{
		/// <summary>
		/// This is called once from test.InitializeRuntime and sets up the console input and output.
		/// </summary>
		public static void Initialize()
		{
			PABCSystem.PABCSystem.CurrentIOSystem = new PABCSystem.IOStandardSystem();
		}
	};
}
