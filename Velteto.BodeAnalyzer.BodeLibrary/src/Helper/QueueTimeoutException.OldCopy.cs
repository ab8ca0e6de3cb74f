using System;

namespace Velteto.BodeAnalyzer.Helper {

	/// <summary>
	/// Zusammenfassung für QueueTimeoutException
	/// </summary>
	public class QueueTimeoutException: Exception {
    /// <summary>
    /// Carries a fixed message with no inner exception.
    /// </summary>
    public QueueTimeoutException() : base("Queue method timed out on wait.") {
    }
  }
}
