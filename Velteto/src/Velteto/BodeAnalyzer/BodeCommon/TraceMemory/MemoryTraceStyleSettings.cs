/*
 * Builds style settings for memory traces, which are stored traces identified by a memory id and a
 * trace id. GetDefaultStyle first looks for a configured default for that memory id in one of two
 * per-trace lists from CommonSettings. If there is none, it derives a dash pattern, a colour and a
 * title from the ids. Only memory 0 starts active, and every default starts hidden.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Velteto.BodeAnalyzer.BodeCommon.TraceMemory
{
    [Serializable]
    public class MemoryTraceStyleSettings : TraceStyleSettings
    {
        /// <summary>
        /// Zero-based slot number; titles show it plus one, so memory 0 is "Memory 1".
        /// </summary>
        public int MemoryId { get; set; }
        /// <summary>
        /// Read from application settings on each access rather than cached.
        /// </summary>
        public static int MaxMemoryStyles { get { return Properties.PublicSettings.Default.MaximumMemorySlots; } }

        #region Methods

        /// <summary>
        /// Declared with 'new', so it hides the base Clone instead of overriding it; the static
        /// type of the reference decides which one runs. The copy includes MemoryId.
        /// </summary>
        public new MemoryTraceStyleSettings Clone()
        {
            return new MemoryTraceStyleSettings
                       {
                           Color = Color,
                           DateTimeCreated = DateTimeCreated,
                           IsActive = IsActive,
                           IsVisible = IsVisible,
                           MemoryId = MemoryId,
                           Style = Style,
                           Title = Title,
                           TraceId = TraceId,
                           Weight = Weight,
                       };
        }

        /// <summary>
        /// Gets the default memory trace style.
        /// </summary>
        /// <param name="memoryId">The memory id.</param>
        /// <param name="traceId">The trace id. 0 for trace 1, 1 for trace2.</param>
        public static MemoryTraceStyleSettings GetDefaultStyle(int memoryId, int traceId = 0)
        {
            // The array index is the trace id: 0 selects DefaultMemoryTraceStyle1 and 1 selects
            // DefaultMemoryTraceStyle2.
            var styles = new[] {CommonSettings.Instance.DefaultMemoryTraceStyle1, CommonSettings.Instance.DefaultMemoryTraceStyle2};

            // Negative ids skip both lookup and generation and fall through to a style whose
            // Style, Color and Weight keep their type defaults.
            if (memoryId >= 0 && (traceId >= 0))
            {
                // Only the first configured entry with a matching MemoryId is used; any later
                // duplicates are ignored. A null list, or no match, leads to the generated style
                // instead.
                return (styles[traceId] != null && styles[traceId].FirstOrDefault(s => s.MemoryId == memoryId) != null)
                        ? new MemoryTraceStyleSettings
                          {
                              Style = styles[traceId].FirstOrDefault(s => s.MemoryId == memoryId).Style,
                              Color = styles[traceId].FirstOrDefault(s => s.MemoryId == memoryId).Color,
                              Weight = styles[traceId].FirstOrDefault(s => s.MemoryId == memoryId).Weight,
                              IsActive = memoryId == 0,
                              IsVisible = false,
                              MemoryId = memoryId,
                              TraceId = traceId,
                              Title = "Memory " + (memoryId + 1)
                          }
                        : new MemoryTraceStyleSettings
                          {
                              Style = GenerateNewStyle(memoryId),
                              Color = GenerateNewColor(memoryId, traceId),
                              Title = GenerateNewText(memoryId),
                              Weight = 1,
                              IsActive = memoryId == 0,
                              IsVisible = false,
                              MemoryId = memoryId,
                              TraceId = traceId
                          };
            }
            
            return new MemoryTraceStyleSettings
                     {
                         IsActive = memoryId == 0,
                         IsVisible = false,
                         MemoryId = memoryId,
                         TraceId = traceId,
                         Title = "Memory " + (memoryId + 1),
                     };
            
        }

        static private DashStyle GenerateNewStyle(int memoryId)
        {
            // Memories 0–9 give 1 (Dash), 10–19 give 2 (Dot), 20–29 give 3 (DashDot), and 30 and
            // up are capped at 4 (DashDotDot), so Solid is never produced.
            return (DashStyle) Math.Min(4, (memoryId/10) + 1);
        }

        static private String GenerateNewText(int memoryId)
        {
            return "Memory " + (memoryId + 1);
        }

        static private Color GenerateNewColor(int memoryId, int traceId)
        {
            var newColor = new Color();
            // Colours repeat every ten memories: memory 0 gives 1 (Red or Blue), memory 9 gives 0
            // and falls to the default (DarkRed or DarkBlue), and memory 10 gives Red or Blue
            // again.
            switch ((memoryId + 1)%10)
            {
                case 1:
                    // Trace 0 takes shades of red; any other trace id takes shades of blue.
                    newColor = traceId == 0 ? Color.Red : Color.Blue;
                    break;
                case 2:
                    newColor = traceId == 0 ? Color.IndianRed : Color.SteelBlue;
                    break;
                case 3:
                    newColor = traceId == 0 ? Color.LightCoral: Color.DodgerBlue;
                    break;
                case 4:
                    newColor = traceId == 0 ? Color.Tomato: Color.SkyBlue;
                    break;
                case 5:
                    newColor = traceId == 0 ? Color.OrangeRed: Color.LightSkyBlue;
                    break;
                case 6:
                    newColor = traceId == 0 ? Color.Crimson: Color.PowderBlue;
                    break;
                case 7:
                    newColor = traceId == 0 ? Color.DeepPink: Color.DarkTurquoise;
                    break;
                case 8:
                    newColor = traceId == 0 ? Color.MediumVioletRed: Color.DeepSkyBlue;
                    break;
                case 9:
                    newColor = traceId == 0 ? Color.Firebrick: Color.CadetBlue;
                    break;
                default:
                    newColor = traceId == 0 ? Color.DarkRed : Color.DarkBlue;
                    break;
            }
            return newColor;
        }
        #endregion
    }
}
