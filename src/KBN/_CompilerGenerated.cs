namespace KBN
{
	/// <summary>
	/// The callable adapters as the KBN scripts name them (NewFteDialog): the game's own.
	/// </summary>
	public class _CompilerGenerated : CompilerGeneratedNamespace.CompilerGenerated
	{
	}
}
