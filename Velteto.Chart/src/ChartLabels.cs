/**
@file
В этом файле описаны классы, которые реализуют функциональность, связанную с осями локальной области графика.
*/
namespace Velteto.Chart
{
	/// <summary>
	/// Class for storing chart labels
	/// </summary>
	public class ChartLabels
	{
		private string xUnit;
		private string xName;
		private string yUnit;
		private string yName;

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="yName">Имя оси Y.</param>
		public ChartLabels(string yName)
		{
			// The short constructor fixes the X axis to frequency in hertz and the Y unit to
			// decibels. Only the Y name is left to the caller.
			xUnit = "Hz";
			xName = "f";
			yUnit = "dB";
			this.yName = yName;
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="xUnit">Единица измерения для оси X.</param>
		/// <param name="xName">Имя оси X.</param>
		/// <param name="yUnit">Единица измерения для оси Y.</param>
		/// <param name="yName">Имя оси Y.</param>
		public ChartLabels(string xUnit, string xName, string yUnit, string yName)
		{
			this.xUnit = xUnit;
			this.xName = xName;
			this.yUnit = yUnit;
			this.yName = yName;
		}

		/// <summary>
		/// Единица измерения для оси X.
		/// </summary>
		public string XUnit
		{
			get 
			{
				return xUnit;
			}
			set 
			{
				xUnit = value;
			}
		}	

		/// <summary>
		/// Имя оси X.
		/// </summary>
		public string XName
		{
			get 
			{
				return xName;
			}
			set 
			{
				xName = value;
			}
		}

		/// <summary>
		/// Единица измерения для оси Y.
		/// </summary>
		public string YUnit
		{
			get 
			{
				return yUnit;
			}
			set 
			{
				yUnit = value;
			}
		}

		/// <summary>
		/// Имя оси Y.
		/// </summary>
		public string YName
		{
			get 
			{
				return yName;
			}
			set 
			{
				yName = value;
			}
		}

		/// <summary>
		/// Формат для подписи оси X.
		/// </summary>
		public string XLabelString 
		{
			get 
			{
				// The caption joins name and unit with a slash, so f and Hz give "f/Hz". When only
				// one part is non-empty, it appears alone without the slash, and when both are
				// empty the result is empty.
				if (xName != "" && xUnit != "") 
					return xName + "/" + xUnit;

				if (xName != "" && xUnit == "") 
					return xName;

				if (xName == "" && xUnit != "") 
					return xUnit;
				
				return "";
			}
		}

		/// <summary>
		/// Формат для подписи оси Y.
		/// </summary>
		public string YLabelString
		{
			get 
			{
				// This follows the same rule as the X caption. With the one-argument constructor
				// and a name of "K", the result is "K/dB".
				if (yName != "" && yUnit != "") 
					return yName + "/" + yUnit;

				if (yName != "" && yUnit == "") 
					return yName;

				if (yName == "" && yUnit != "") 
					return yUnit;
				
				return "";
			}
		}

		/// <summary>
		/// Изменить свойства чарта.
		/// </summary>
		/// <param name="xUnit">Единица измерения для оси X.</param>
		/// <param name="xName">Имя оси X.</param>
		/// <param name="yUnit">Единица измерения для оси Y.</param>
		/// <param name="yName">Имя оси Y.</param>
		public void Update(string xUnit, string xName, string yUnit, string yName)
		{
			// All four values are replaced together, and the captions are recomputed on every
			// read.
			this.xUnit = xUnit;
			this.xName = xName;
			this.yUnit = yUnit;
			this.yName = yName;
		}
	}
}
