namespace FolderTreeSync
{
	/// <summary>
	/// The priorities of the configuration models: the component manager applies the models in
	/// rising order. Most models stand at MinIndex; the tree items come before the computers in
	/// them, and the computers before their attributes.
	/// </summary>
	public static class IndexSequence
	{
		public const int MinIndex = 0;

		public const int StartIndexPlusOne = 1;

		public const int BaseIndex = 2;

		public const int DefaultCapacity = 4;

		public const int CapacityPlusOne = DefaultCapacity + 1;

		public const int CapacityPlusTwo = DefaultCapacity + 2;

		public const int AltCapacityPlusOne = 9;

		public const int MirrorCapacity = 10;

		public const int SlotEleven = 11;

		public const int SlotTwelve = 12;

		public const int SlotThirteen = 13;

		public const int ExtendedTotal = 14;
	}
}
