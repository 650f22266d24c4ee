/*
 * Exception whose constructors record an OfflineValidationErrorReason next to the message and
 * optional inner exception, exposed read-only through ErrorReason.
 */
#region Using directives

using System;
using System.Runtime.Serialization;

#endregion


namespace UserManagement.OfflineFile {
	[Serializable]
	public class OfflineFileValidationException : Exception {
		#region Constructors
		/// <summary>
		/// No reason is given here, so ErrorReason stays at the enum's default value.
		/// </summary>
		public OfflineFileValidationException() {
		}

		public OfflineFileValidationException(string message, OfflineValidationErrorReason reason) : base(message) {
			ErrorReason = reason;
		}

		public OfflineFileValidationException(string message, Exception inner, OfflineValidationErrorReason reason) : base(message, inner) {
			ErrorReason = reason;
		}

		protected OfflineFileValidationException(SerializationInfo info, StreamingContext context) : base(info, context) {
		}
		#endregion


		#region Properties
		/// <summary>
		/// Assigned only in the two constructors that take a reason.
		/// </summary>
		public OfflineValidationErrorReason ErrorReason { get; private set; }
		#endregion
 
	}
}
