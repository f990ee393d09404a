using PABCSystem;
using NoiseFunc;
using System;

namespace NoiseFunc_implementation______
{
	//
	// Это некоторый внутренний класс, используется как контейнер для статических полей
	// подпрограммы NoiseFunc_implementation______
	//
	[NoiseFuncImplementationAttribute]
	public class NoiseFunc_implementation______
	{
		/// <summary>
		/// This is called once from test.InitializeRuntime and has nothing to set up.
		/// </summary>
		public static void Initialize()
		{
		}
	};
	
	public class NoiseFuncImplementationAttribute : System.Attribute
	{
	}
}
