/**
@file
В этом файле описаны классы, которые реализуют граф на основе графического компонента chart.
*/
namespace Velteto.Chart
{
	public class Hugo:Gigasoft.ProEssentials.Pesgo
	{
		/// <summary>
		/// This override adds no drawing of its own. Any custom painting belongs after the base
		/// call, so it is drawn over the standard chart.
		/// </summary>
		protected override void
			OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			// Call the base class method first so the standard features
			// Are always drawn
			base.OnPaint(pe);
		}
	}
}
