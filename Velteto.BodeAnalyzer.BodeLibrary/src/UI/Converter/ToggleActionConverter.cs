/*
 * An enum converter for ToggleMode that passes null to its base and then sets NameList to three
 * display names.
 */
using System;

namespace Velteto.BodeAnalyzer.UI.Converter
{
	public class ToggleActionConverter : SpecialEnumConverter
	{
		public ToggleActionConverter() : base(typeof(ToggleMode), null)
		{
			NameList = new string[]{"Disabled", "Enabled", "Triggered"};
		}
	}
}
