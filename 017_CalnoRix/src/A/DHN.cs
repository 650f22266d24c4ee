namespace A
{
	internal static class DHN
	{
		/// <summary>
		/// Default maximum egress message size to invoke in an PublishProtoWithResult
		/// </summary>		
		public const int M = 1800;
		
		/// <summary>
		/// Default maximum ingress message size to invoke in an InvokeProto
		/// </summary>		
		public const int N = 5000;
	}
}
