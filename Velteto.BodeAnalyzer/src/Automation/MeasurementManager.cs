/*
 * Builds automated measurements from an XML file by reflection. LoadTestFromXml walks the children
 * of the root element: each element name selects an Add<Name> method on IAutoMeasurements, its
 * attributes become that method's arguments, matched by parameter name, and the method is invoked
 * on document.Measurements. The children of each module element set properties on the returned
 * measurement through the recursive LoadSettings, except an ExpectedResult child, which
 * LoadDeviation turns into an IDeviation. The returned dictionary pairs each measurement with its
 * deviation, or with null when the module has no ExpectedResult.
 */
using Velteto.BodeAnalyzer.Automation.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Velteto.BodeAnalyzer.Automation
{
    /// <summary>
    /// Loads automated measurement configurations from XML files.
    /// </summary>
    [Guid("9CD919FB-58C4-4738-9FCF-63B791751D44"), 
    ComVisible(true)]
    public class MeasurementManager
    {
        /// <summary>
        /// Name of the attribute which contains the value of the 
        /// corresponding property of the automation object.
        /// </summary>
        public const String VALUE_ATTRIBUTE = "value";
        /// <summary>
        /// Name of the attribute which contains the index for 
        /// a parameterized property of an automation object.
        /// </summary>
        public const String INDEX_ATTRIBUTE = "index";
        /// <summary>
        /// Name of the module node which contains the expected results
        /// </summary>
        public const String RESULT_NODE = "ExpectedResult";

        /// <summary>
        /// Load measurement configuration from a XML file
        /// </summary>
        /// <param name="document">Document</param>
        /// <param name="xmlPath">Path to XML</param>
        public static Dictionary<IAutoMeasurement, IDeviation> LoadTestFromXml(BodeDocument document, String xmlPath)
        {
            var successExpectedResultConfigs = new Dictionary<IAutoMeasurement, IDeviation>();
            var xdoc = XDocument.Load(xmlPath);
            // Takes the children of the root element; the root's own name is never checked.
            var modules = xdoc.Elements().Elements();
            var type = typeof(IAutoMeasurements);
            foreach (XElement module in modules)
            {
                // An element named Gain, for example, resolves to AddGain; if no such method
                // exists, the else branch throws MissingMethodException.
                var method = type.GetMethod("Add" + module.Name.LocalName);
                if (method != null)
                {
                    Object[] arguments = null;
                    var methodParams = method.GetParameters();
                    var availAttributes = new List<Object>();
                    foreach (var methodParam in methodParams)
                    {
                        // Attribute names must equal the C# parameter names exactly, since XML
                        // names are case-sensitive.
                        var attribute = module.Attribute(methodParam.Name);
                        if (attribute == null && !methodParam.IsOptional)
                        {
                            throw new ArgumentNullException("The parameter \"" + methodParam.Name + "\" is missing!");
                        }
                        if (attribute == null)
                        {
                            // An omitted optional parameter gets its declared default, so the
                            // argument list stays aligned with parameter positions.
                            availAttributes.Add(methodParam.DefaultValue);
                            continue;
                        }
                        // Enum values are parsed by name, case-sensitive. Other types go through
                        // Convert.ChangeType with the invariant culture, so "." is the decimal
                        // separator on every machine.
                        availAttributes.Add(methodParam.ParameterType.IsEnum ? 
                            Enum.Parse(methodParam.ParameterType, attribute.Value) : 
                            Convert.ChangeType(attribute.Value, methodParam.ParameterType, CultureInfo.InvariantCulture));
                    }
                    // For a parameterless Add method, arguments stays null, which InvokeMember
                    // treats as no arguments.
                    if (availAttributes.Count > 0)
                    {
                        arguments = availAttributes.ToArray();
                    }
                    // The result is cast with "as", so a return value that is not an
                    // IAutoMeasurement becomes null.
                    var autoObj = type.InvokeMember("Add" + module.Name.LocalName, BindingFlags.InvokeMethod, null, document.Measurements, arguments) as IAutoMeasurement;
                    IDeviation successExpectedResultConfig = null;
                    // If a module holds several ExpectedResult children, the last one replaces the
                    // earlier ones.
                    foreach (XElement setting in module.Elements())  
                    {
                        if (setting.Name.LocalName != RESULT_NODE)
                        {
                            LoadSettings(setting, autoObj);
                        }
                        else
                        {
                            successExpectedResultConfig = LoadDeviation(setting);
                        }
                    }
                    successExpectedResultConfigs.Add(autoObj, successExpectedResultConfig);
                }
                else
                {
                    throw new MissingMethodException("Unknow measurement type!");
                }
            }
            return successExpectedResultConfigs;
        }

        /// <summary>
        /// A leaf element, with no children, writes its value attribute into the property it names.
        /// An element with children reads that property's current object and recurses into it. For
        /// example, &lt;Input&gt;&lt;Level value="1.5"/&gt;&lt;/Input&gt; sets target.Input.Level
        /// to 1.5.
        /// </summary>
        private static void LoadSettings(XElement settings, Object target)
        {
            var indexString = settings.Attribute(INDEX_ATTRIBUTE) == null ? null : settings.Attribute(INDEX_ATTRIBUTE).Value;
            // This lookup runs even for indexed leaves, so the named property must exist although
            // the indexer replaces it below.
            var targetProperty = target.GetType().GetProperty(settings.Name.LocalName);
            if (targetProperty == null)
            {
                throw new MissingFieldException(target.GetType().Name, settings.Name.LocalName);
            }
            if (settings.Elements().Count() <= 0)
            {
                Object[] keys = null;
                if (indexString != null)
                {
                    // The indexer is found through the type's DefaultMemberAttribute; First throws
                    // when the type has none. Only the first index parameter is used.
                    var member = target.GetType().GetCustomAttributes(typeof(DefaultMemberAttribute), true).First() as DefaultMemberAttribute;
                    targetProperty = target.GetType().GetProperty(member.MemberName);
                    var key = targetProperty.GetIndexParameters().First();
                    // This index conversion passes no culture, so it uses the current culture,
                    // unlike the value conversion below.
                    keys = new Object[] { key.ParameterType.IsEnum ?
                            Enum.Parse(key.ParameterType, indexString) :
                            Convert.ChangeType(indexString, key.ParameterType) };
                }
                // A leaf element must carry a value attribute; without one, reading .Value throws
                // NullReferenceException.
                targetProperty.SetValue(target, targetProperty.PropertyType.IsEnum ?
                    Enum.Parse(targetProperty.PropertyType, settings.Attribute(VALUE_ATTRIBUTE).Value) :
                    Convert.ChangeType(settings.Attribute(VALUE_ATTRIBUTE).Value, targetProperty.PropertyType, CultureInfo.InvariantCulture), keys);
            }
            else
            {
                var subObj = targetProperty.GetValue(target, null);
                if (indexString != null)
                {
                    // With an index, the sub-object's own indexer is used: <Channels index="2">
                    // makes the children apply to target.Channels[2].
                    var member = subObj.GetType().GetCustomAttributes(typeof(DefaultMemberAttribute), true).First() as DefaultMemberAttribute;
                    var subProp = subObj.GetType().GetProperty(member.MemberName);
                    var key = subProp.GetIndexParameters().First();
                    subObj = subProp.GetValue(subObj, new Object[] { key.ParameterType.IsEnum ?
                            Enum.Parse(key.ParameterType, indexString) :
                            Convert.ChangeType(indexString, key.ParameterType) });
                }
                foreach (XElement sub in settings.Elements())
                {
                    LoadSettings(sub, subObj);
                }
            }
        }

        private static IDeviation LoadDeviation(XElement xml)
        {
            // Only the first child of ExpectedResult counts; its element name must be a type name
            // in the Velteto.BodeAnalyzer.Automation namespace.
            var criteria = xml.Elements().FirstOrDefault();
            var criterion = Activator.CreateInstance(Type.GetType("Velteto.BodeAnalyzer.Automation." + criteria.Name)) as IDeviation;
            // The criterion reads its own parameters from that child element.
            criterion.LoadConfig(criteria);
            return criterion;
        }
    }
}
