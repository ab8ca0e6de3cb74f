/*
 * Lets long work report progress: Begin, optionally with a range, then SetText, StepTo or
 * Increment, then End. Callers can poll IsAborting between steps.
 */
using System.Runtime.Remoting.Messaging;

namespace Velteto.BodeAnalyzer.Forms {
	public interface IProgressCallback {
		void Begin(int minimum, int maximum);
		void Begin();
		void SetRange(int minimum, int maximum);
		void SetText(string text);
		void StepTo(int val);
		void Increment(int val);
		bool IsAborting { get; }
		void AbortWork();
		void End();
	}
}
