// The host: plays the engine's part, builds the scenes and feeds typed commands to the game.
public static class Program
{
	public static int Main(string[] args) {
		return 0;
	}
}
