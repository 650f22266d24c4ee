/*
 * Exception type that only carries a message, handed unchanged to Exception.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.CustomFolderStats {

	public class FolderPathIsNotFoundException : Exception {
		public FolderPathIsNotFoundException( string message ) : base( message ) {

		}
	}
}
