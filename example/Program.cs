// The example program: Unity's part. It starts the app at scene Boot, runs the frames and takes typed commands.
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Engine.Step();
			return 0;
		}
	}
}
