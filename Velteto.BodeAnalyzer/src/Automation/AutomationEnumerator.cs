/*
 * Wraps another enumerator, forwarding MoveNext and Reset unchanged. Current casts each wrapped
 * element to IAutomatedObject and returns its AutomationObject instead of the element itself.
 */
namespace Velteto.BodeAnalyzer.Automation 
{
    using System.Collections;
    using System.Runtime.InteropServices;

    

	/// <summary>
	/// Helper class for the IAutomationEnumerator interface.
	/// </summary>
	[ComVisible( false )]
	public class AutomationEnumerator: IEnumerator
	{
		private IEnumerator aggregatedEnum;

		public AutomationEnumerator( IEnumerator aggregatedEnum )
		{	
			this.aggregatedEnum = aggregatedEnum;
		}
	
		#region IEnumerator Members
		
		public void Reset()
		{
			this.aggregatedEnum.Reset();
		}

		public object Current
		{
			get
			{
				// Throws InvalidCastException if an element does not implement IAutomatedObject.
				IAutomatedObject obj = (IAutomatedObject)this.aggregatedEnum.Current;
				return obj.AutomationObject;
			}
		}

		public bool MoveNext()
		{
			return this.aggregatedEnum.MoveNext();
		}

		#endregion
	};

}
