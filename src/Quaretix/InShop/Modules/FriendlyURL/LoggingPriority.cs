namespace Quaretix.InShop.Modules.FriendlyURL {
	/// <summary>
	/// Enumerator for log priority.
	/// </summary>
	public enum LoggingPriority {
		/// <summary>
		/// Enables all incomming messages.
		/// </summary>
		ALL=0,

		/// <summary>
		/// Detailed messages.
		/// </summary>
		DETAILED_DEBUG=10,

		/// <summary>
		/// Debug messages, like SQL text.
		/// </summary>
		DEBUG=20,

		/// <summary>
		/// Low priority messages.
		/// </summary>
		LOW=50,

		/// <summary>
		/// Normal priority messages.
		/// </summary>
		NORMAL=100,

		/// <summary>
		/// High priority messages.
		/// </summary>
		HIGH=150,

		/// <summary>
		/// Errors.
		/// </summary>
		ERROR=200,



		/// <summary>
		/// There will be any ever message.
		/// Set this only when disabling the messages completely.
		/// </summary>
		NONE=0x7FFFFFFF
	}
}
