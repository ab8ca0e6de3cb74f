using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Velteto.BodeAnalyzer.BodeLibrary;
using Helper = Velteto.BodeAnalyzer.Helper;
using Common = Velteto.BodeAnalyzer.BodeCommon;
namespace Velteto.Chart
{
	public class ChartSweepPolar : BaseSweepPolar
	{
		#region Fields

		private System.ComponentModel.IContainer components;

		#endregion

		#region Constructor

		public ChartSweepPolar(int isTraceNumber, SweepSettings sweepSettings, ChartLabels chartLabels, GChartPanel chartPanel)
			: base(isTraceNumber, sweepSettings, chartLabels, chartPanel)
		{
            mImpedanceTransformation = false;            
		}

		#endregion

		#region Properties

		public override ChartConstantsEnums.BodeChartTypes ChartType
		{
			get
			{
				return ChartConstantsEnums.BodeChartTypes.SweepFrequencyPolar;
			}
		}

		#endregion

		#region Events
		protected override void pepso1_PeCustomGridNumber(object sender, Gigasoft.ProEssentials.EventArg.CustomGridNumberEventArgs e)
		{
			CalculateCustomGridNumber(e);
		}

		#endregion

		#region Protected Methods
		protected override void TransformZoomWindowToCartesianCoordinates(ref double dMinX, ref double dMinY, ref double dMaxX, ref double dMaxY)
		{
			base.TransformZoomWindowToCartesianCoordinates(ref dMinX, ref dMinY, ref dMaxX, ref dMaxY);

			Helper.ComplexUI dataMin = this.ChartToDataConverter(dMinX, dMinY);
			Helper.ComplexUI dataMax = this.ChartToDataConverter(dMaxX, dMaxY);

			double[] dataMinVec = { dataMin.Real, dataMin.Imag };
			double[] dataMaxVec = { dataMax.Real, dataMax.Imag };

			dMinX = Math.Min(dataMinVec[0], dataMaxVec[0]);
			dMinY = Math.Min(dataMinVec[1], dataMaxVec[1]);
			dMaxX = Math.Max(dataMinVec[0], dataMaxVec[0]);
			dMaxY = Math.Max(dataMinVec[1], dataMaxVec[1]);
		}

		protected override Helper.ComplexUI ChartToDataConverter(double xii, double yii)
		{
			double x = ConvertChartToDoubleValue(xii, ChartConstantsEnums.ChartAxis.X);					//phase values
			double y = ConvertChartToDoubleValue(yii, ChartConstantsEnums.ChartAxis.Y);					//magnitude values


			double real = y * Math.Cos(BodeMath.DegToRad(x));
			double imag = y * Math.Sin(BodeMath.DegToRad(x));

			return new Helper.ComplexUI(real,imag);
		}

		protected override double[] DataToChartConverter(Helper.ComplexUI data)
		{
			return (new double[] { data.ArgDeg, data.Abs });
		}

		public override double[] UpdateDataToChart(Helper.ComplexUI data)
		{
			return DataToChartConverter(data);
		}

		protected override void DefineAnnotationManager()
		{
			this.mChartAnnotationManager = new ChartAnnotationManager();
			this.mChartAnnotationManager.Charttype = ChartAnnotationManager.ChartType.Polar;
		}

		protected override double[] ChartToGammaPlaneConverter(double xii, double yii)
		{
			return ChartToGammaPlaneConverter(xii, yii, this.ReadAxisRange());			// outer radius
		}

		protected override double[] ChartToGammaPlaneConverter(double xii, double yii, double radius)
		{
			double x = ConvertChartToDoubleValue(xii, ChartConstantsEnums.ChartAxis.X);					//phase values
			double y = ConvertChartToDoubleValue(yii, ChartConstantsEnums.ChartAxis.Y);					//magnitude values

			double xChart = y * Math.Cos(BodeMath.DegToRad(x));
			double yChart = y * Math.Sin(BodeMath.DegToRad(x));

			xChart /= radius;
			yChart /= radius;
			return (new double[] { xChart, yChart });
		}

		protected override double[] DataToGammaPlaneConverter(double x, double y)
		{
			return DataToGammaPlaneConverter(x,y,this.ReadAxisRange());
		}

		protected override double[] DataToGammaPlaneConverter(double x, double y, double radius)
		{
			x /= radius;
			y /= radius;
			return (new double[] { x, y });
		}


		protected override double[] GammaPlaneToDataConverter(double xGamma, double yGamma)
		{
			double x = xGamma;
			double y = yGamma;
			x *= ReadAxisRange();
			y *= ReadAxisRange();
			return (new double[] { x, y });
		}

       
		protected override bool IsDataInValidRange(double x, double y)
		{
			if (Math.Abs(y) <= ReadAxisRange())
			{
				return true;
			}

			return false;
		}
		
		public override double ReadAxisRange()
		{
			return pepso1.PeGrid.Configure.ManualMaxY;
		}

		protected override void DefineAxisRange()
		{
			pepso1.PeGrid.Configure.ManualScaleControlY = Gigasoft.ProEssentials.Enums.ManualScaleControl.MinMax;

			double radius = ChartPanel.GetYRange(isTraceNumber - 1, ChartType).Radius;

			pepso1.PeGrid.Configure.ManualMinY = 0;
			pepso1.PeGrid.Configure.ManualMaxY = radius;
		}

		protected override bool CompareAxisRange(double compareTo)
		{
		    return base.CompareAxisRange(compareTo);
		}

		protected override void InitChartType()
		{
			pepso1.PePlot.SmithChart = Gigasoft.ProEssentials.Enums.SmithChart.None;
		}

		protected override void CalculateCustomGridNumber(Gigasoft.ProEssentials.EventArg.CustomGridNumberEventArgs e)
		{
			if ((e.AxisType == 2) || (e.AxisType == 3))
			{
				double value = e.NumberValue;
				if (e.NumberValue > 180)
				{
					value = e.NumberValue - 360.0;
				}

				e.NumberString = value.ToString() + "°";
			}

			if ((e.AxisType == 0) || (e.AxisType == 1))
			{
				string exponent = Labels.YLabelString;

				if (exponent == UnicodeCharacters.Ohm || exponent == "Ω" || exponent == "Ohm")
				{
					if (this.UseUnicodeAlternativeChars)
					{
						exponent = UnicodeCharacters.OhmAlternative;
					}
					else
					{
						exponent = UnicodeCharacters.Ohm;
					}
				}
				Velteto.BodeAnalyzer.UI.Converter.SpecialDoubleConverter converter = new Velteto.BodeAnalyzer.UI.Converter.SpecialDoubleConverter("0", exponent,true,true);
				e.NumberString = converter.ConvertToString(e.NumberValue);
			}
		}

		public override bool IsCursorDisabled(int cursor)
		{
			List<ChartSignal> validSubsetSignals = GetCursorRelevantBaseSweepSignals();

			foreach (ChartSignal signal in validSubsetSignals)
			{
				int index1 = mChartAnnotationManager.GetHotSpotAnnotationIndex(cursor, signal.Subset);

				// only one annotation needs to exist, it's enough to check the hotspot annotation.
				if (pepso1.PeAnnotation.Graph.InFront[index1] != Gigasoft.ProEssentials.Enums.AnnotationInFront.FarAndNever)
				{
					return false;
				}
			}
			
			return true;
		}
		
		protected override void DrawCursor(int cursor, int subset, double frequency, double xii, double yii, bool show, bool refresh)
		{
           DrawCursor(cursor,subset,frequency,xii,yii,show,refresh,false);
		}

        protected void DrawCursor(int cursor, int subset, double frequency, double xii, double yii, bool show, bool refresh,bool useFontScalingFactor=false)
		{
			base.DrawCursor(cursor, subset, frequency, xii, yii, show, refresh);

			if (this.chartPanel.Settings.DiagramCount == 1 &&
				this.chartPanel.Settings.SelectedTraces == ChartConstantsEnums.SelectedTraces.Both)
			{
				SweepTraceSettings tsTrace1 = this.chartPanel.GetTraceSettings(1);
				SweepTraceSettings tsTrace2 = this.chartPanel.GetTraceSettings(2);

				if (tsTrace1 != null &&
					tsTrace2 != null &&
					tsTrace1.Display == tsTrace2.Display &&
					tsTrace1.Measurement == tsTrace2.Measurement &&
					tsTrace1.Format == tsTrace2.Format)
				{
					int traceNumber = 0;
					traceNumber = this.chartPanel.ChartMapper.GetTraceNumber((short)subset);

					switch (traceNumber)
					{
						case 2:
							return;
					}
				}
			}

			Color cursorColor = Color.SteelBlue;

			SweepTraceSettings settingsWave = this.chartPanel.GetTraceSettings(1);

			if (settingsWave.StyleHandler.CursorStyles != null)
			{
				var cursorStyle = settingsWave.StyleHandler.CursorStyles.Find(s => s.CursorId == cursor);

				// cursor style can be missing for trace memories saved by older versions
				if (cursorStyle !=  null)
				{
					 
					cursorColor = cursorStyle.Color;
				}
			}

			DrawCursorFocusable(cursor, subset, xii, yii, show, cursorColor);
            DrawCursorCenterPoint(cursor, subset, frequency, xii, yii, show, useFontScalingFactor, cursorColor);
             
			if (refresh)
				this.chartPanel.ChartUpdater.RequestUpdate(this.IsTraceNumber - 1, true);
		}

		protected override void DrawCursor(int cursor,  int subset, double frequency, double xii, double yii, bool show)
		{
			DrawCursor(cursor, subset, frequency, xii, yii, show, true, false);
		}

		private void DrawCursorCenterPoint(int cursor, int subset, double frequency, double xii, double yii, bool show,bool useFontScalingFactor, Color cursorColor)
		{
			string exponent = Labels.YLabelString;

			var indexes = mChartAnnotationManager.PolarSettings.GetCursorTextIndexes(cursor, subset);
			bool showInactiveSignal = false;
			Velteto.BodeAnalyzer.UI.Converter.SpecialDoubleConverter converterCursorAngle =
																new Velteto.BodeAnalyzer.UI.Converter.SpecialDoubleConverter("0.000", "°", showInactiveSignal, true);

			Velteto.BodeAnalyzer.UI.Converter.SpecialDoubleConverter converterCursorAmplitude =
																new Velteto.BodeAnalyzer.UI.Converter.SpecialDoubleConverter("0.0000", "", showInactiveSignal, true);
			Velteto.BodeAnalyzer.UI.Converter.ScaleableDoubleConverter converterCursorFrequency =
																new Velteto.BodeAnalyzer.UI.Converter.ScaleableDoubleConverter("0.000 ", "Hz", true);

			var yValueString = converterCursorAmplitude.ConvertToString(yii);
			var xValueString = converterCursorAngle.ConvertToString(xii);
			var frequencyString = converterCursorFrequency.ConvertToString(frequency); 
			
		    pepso1.PeFont.GraphAnnotationTextSize = useFontScalingFactor ? Convert.ToInt32(100*Common.CommonSettings.Instance.ChartClipboardFontScalingFactor) : 95;
			var phaseInfo = "";

			// ! the annotation index ordering is:
			//
			// the center point annotation index 0 (cursor response x|y), 
			// the center line annotation index 1 (cursor frequency)

			// polar:
			pepso1.PeAnnotation.Graph.X[indexes[0]] = xii;
			pepso1.PeAnnotation.Graph.Y[indexes[0]] = yii;
			pepso1.PeAnnotation.Graph.Color[indexes[0]] = cursorColor;
			pepso1.PeAnnotation.Graph.Type[indexes[0]] = 1;
			pepso1.PeAnnotation.Graph.Text[indexes[0]] = "|c(" + yValueString + exponent + "; "  + phaseInfo + xValueString + ")";

			// center line 
			pepso1.PeAnnotation.Graph.X[indexes[1]] = xii;
			pepso1.PeAnnotation.Graph.Y[indexes[1]] = yii;
			pepso1.PeAnnotation.Graph.Color[indexes[1]] = cursorColor;
			pepso1.PeAnnotation.Graph.Type[indexes[1]] = pepso1.PeAnnotation.Graph.Type[indexes[0]];
			pepso1.PeAnnotation.Graph.Text[indexes[1]] = "|C" + frequencyString;

			Gigasoft.ProEssentials.Enums.AnnotationInFront inFront = Gigasoft.ProEssentials.Enums.AnnotationInFront.NearAndAlways;

			if (!show)
			{
				inFront = Gigasoft.ProEssentials.Enums.AnnotationInFront.FarAndNever;
			}

			for (int i = 0; i < indexes.Length; i++)
			{
				pepso1.PeAnnotation.Graph.InFront[indexes[i]] = inFront;
				pepso1.PeAnnotation.Graph.InFront[indexes[i]] = inFront;
			}
		}

		private void DrawCursorFocusable(int cursor, int subset, double xii, double yii, bool show, Color cursorColor)
		{
			int traceNumber = this.chartPanel.ChartMapper.GetTraceNumber((short)subset);
			int index = mChartAnnotationManager.GetHotSpotAnnotationIndex(cursor, subset);

			pepso1.PeAnnotation.Graph.X[index] = xii;
			pepso1.PeAnnotation.Graph.Y[index] = yii;
			pepso1.PeAnnotation.Graph.Color[index] = cursorColor;
			pepso1.PeAnnotation.Graph.Type[index] = 5;
			pepso1.PeAnnotation.Graph.HotSpot[index] = true;
		    if (show)
		    {
		        pepso1.PeAnnotation.Graph.InFront[index] = Gigasoft.ProEssentials.Enums.AnnotationInFront.NearAndNever;
		    }
			else
				pepso1.PeAnnotation.Graph.InFront[index] = Gigasoft.ProEssentials.Enums.AnnotationInFront.FarAndNever;
		}

		protected override void ChangeChartStyleForClipboard(bool clipping, bool useUnicode,
		                                                     Color deskColor, float fontScalingFactor, float dpiFontScalingFactor, bool subsetLineTypesForClipboard,
		                                                     Color gridlineColor, Color tickColor, bool showCursorTable)
		{
			base.ChangeChartStyleForClipboard(clipping, useUnicode,
											  deskColor, fontScalingFactor, dpiFontScalingFactor, subsetLineTypesForClipboard,
											  gridlineColor, tickColor, showCursorTable);

			var validSubsetSignals = GetCursorRelevantBaseSweepSignals();

			if (!IsCursorDisabled(0))
			{
				foreach (ChartSignal item in validSubsetSignals)
				{
					// for performance reasons possible ArgumentOutOfRangeException of frequencies is assumed to have occured if cursor is disabled for any subset.
					int indexXii = -1, indexYii = -1;
					var data = InterpolValues(item.Subset, chartPanel.GetFrequencyFromCursorGrid(0), ref indexXii, ref indexYii);
					double[] yiiXii = this.DataToChartConverter(data);

					DrawCursor(0, (int)item.Subset, chartPanel.GetFrequencyFromCursorGrid(0), yiiXii[0], yiiXii[1], true, true, showCursorTable);
				}
			}

			if (!IsCursorDisabled(1))
			{
				foreach (ChartSignal item2 in validSubsetSignals)
				{
					// for performance reasons possible ArgumentOutOfRangeException of frequencies is assumed to have occured if cursor is disabled for any subset.
					int indexXii2 = -1, indexYii2 = -1;
					var data2 = InterpolValues(item2.Subset, chartPanel.GetFrequencyFromCursorGrid(1), ref indexXii2, ref indexYii2);
					double[] yiiXii2 = this.DataToChartConverter(data2);

					DrawCursor(1, (int)item2.Subset, chartPanel.GetFrequencyFromCursorGrid(1), yiiXii2[0], yiiXii2[1], true, true, showCursorTable);
				}
			}
		}
		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			// always call base class method
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.pepso1 = new Gigasoft.ProEssentials.Pepso();
			this.SuspendLayout();
			// 
			// pepso1
			// 
			this.pepso1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pepso1.Location = new System.Drawing.Point(0, 0);
			this.pepso1.Name = "pepso1";
			this.pepso1.Size = new System.Drawing.Size(0, 0);
			this.pepso1.TabIndex = 0;
			this.pepso1.Text = "pepso1";
			this.pepso1.PeCustomGridNumber += new Gigasoft.ProEssentials.Pepso.CustomGridNumberEventHandler(this.pepso1_PeCustomGridNumber);
			// 
			// BaseSweepPolar
			// 
			this.Controls.Add(this.pepso1);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

    }
}
