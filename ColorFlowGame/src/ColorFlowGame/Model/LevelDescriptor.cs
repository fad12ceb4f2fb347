namespace ColorFlowGame.Model
{
	/// <summary>
	/// A level as the pack files write it: a title and the graph's JSON text ("B", "N", "E").
	/// The parameter names are part of the contract, since pack files pass them by name.
	/// </summary>
	public class LevelDescriptor
	{
		public LevelDescriptor(string Name, string JSONserialization)
		{
			this.Name = Name;
			Definition = JSONserialization;
		}

		public string Name { get; private set; }

		public string Definition { get; private set; }
	}
}
