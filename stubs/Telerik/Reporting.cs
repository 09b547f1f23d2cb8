// Stand-in for Telerik Reporting (report engine, renderer and WinForms viewer), which no registry
// here serves. It holds only the members that PrintApp calls, with the library's names, and prints
// a report's text boxes through System.Drawing.Printing: no styles, page breaks, export or preview.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace Telerik.Reporting.Drawing
{
    public struct Unit
    {
        public double Value;

        public static Unit Cm(double value)
        {
            // Only the number is kept, so every Unit in this stub counts as centimetres, unlike
            // Telerik's Unit, which also records its UnitType.
            return new Unit { Value = value };
        }
    }

    public struct PointU
    {
        public Unit X, Y;

        public PointU(Unit x, Unit y)
        {
            X = x;
            Y = y;
        }
    }
}

namespace Telerik.Reporting
{
    using Telerik.Reporting.Drawing;

    public class Parameter
    {
        public string Name { get; set; }
        public object Value { get; set; }

        public Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }

    public abstract class ReportSource
    {
        public List<Parameter> Parameters { get; } = new List<Parameter>();
    }

    public class TypeReportSource : ReportSource
    {
        public string TypeName { get; set; }
    }

    public class ReportParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ObjectDataSourceParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }

        // The type is the designer's; the processor converts to the select method's own parameter type.
        public ObjectDataSourceParameter(string name, Type type, object value)
        {
            Name = name;
            Value = value;
        }
    }

    public class ObjectDataSource
    {
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public List<ObjectDataSourceParameter> Parameters { get; } = new List<ObjectDataSourceParameter>();
    }

    public class ReportItemBase
    {
        public string Name { get; set; }
        public List<ReportItemBase> Items { get; } = new List<ReportItemBase>();
    }

    public class TextBox : ReportItemBase
    {
        public PointU Location { get; set; }
        public string Value { get; set; }
    }

    public class ReportSectionBase : ReportItemBase
    {
        public Unit Height { get; set; }
    }

    public class PageHeaderSection : ReportSectionBase
    {
    }

    public class DetailSection : ReportSectionBase
    {
    }

    public class Report : ReportItemBase
    {
        public List<ReportParameter> ReportParameters { get; } = new List<ReportParameter>();
        public object DataSource { get; set; }
    }
}

namespace Telerik.Reporting.Processing
{
    using Telerik.Reporting.Drawing;

    public class ReportProcessor
    {
        public PrintController PrintController { get; set; }

        public void PrintReport(ReportSource reportSource, PrinterSettings printerSettings)
        {
            Report report = (Report)Activator.CreateInstance(Type.GetType(((TypeReportSource)reportSource).TypeName, true));
            foreach (ReportParameter parameter in report.ReportParameters)
                parameter.Value = reportSource.Parameters.Find(p => p.Name == parameter.Name)?.Value;

            ObjectDataSource dataSource = (ObjectDataSource)report.DataSource;
            // Only a Type works as the data source in this stub, while Telerik's ObjectDataSource
            // also accepts an object instance or a type name string.
            Type dataType = (Type)dataSource.DataSource;
            var method = dataType.GetMethod(dataSource.DataMember);
            object[] arguments = method.GetParameters().Select(p => Convert.ChangeType(
                Evaluate(dataSource.Parameters.Find(d => d.Name == p.Name).Value, report, null), p.ParameterType)).ToArray();
            var rows = ((IEnumerable)method.Invoke(Activator.CreateInstance(dataType), arguments)).Cast<object>().ToList();

            var document = new PrintDocument { PrinterSettings = printerSettings, PrintController = PrintController, DocumentName = report.Name };
            document.PrintPage += (sender, e) =>
            {
                // In points, 1 cm (28 points) in from the page's top left corner.
                e.Graphics.PageUnit = GraphicsUnit.Point;
                float top = 28;
                using (var font = new Font(FontFamily.GenericSansSerif, 9))
                    foreach (ReportSectionBase section in report.Items)
                        foreach (object row in section is DetailSection ? rows : new List<object> { null })
                        {
                            foreach (TextBox box in section.Items)
                                e.Graphics.DrawString(Convert.ToString(Evaluate(box.Value, report, row)), font, Brushes.Black,
                                    28 + Points(box.Location.X), top + Points(box.Location.Y));
                            top += Points(section.Height);
                        }
            };
            document.Print();
        }

        static float Points(Unit cm)
        {
            return (float)(cm.Value / 2.54 * 72);
        }

        // A value is literal text, "=Fields.Name" (that property of the row) or "=Parameters.Name.Value".
        static object Evaluate(object value, Report report, object row)
        {
            string text = value as string ?? "";
            if (text.StartsWith("=Fields."))
                return row.GetType().GetProperty(text.Substring(8)).GetValue(row);
            if (text.StartsWith("=Parameters.") && text.EndsWith(".Value"))
                return report.ReportParameters.Find(p => p.Name == text.Substring(12, text.Length - 18)).Value;
            return value;
        }
    }
}

namespace Telerik.ReportViewer.WinForms
{
    public class ReportViewer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// In this stub, setting the source only stores it and nothing is rendered, whereas
        /// Telerik's viewer displays the report from its ReportSource when RefreshReport is called.
        /// </summary>
        public Telerik.Reporting.ReportSource ReportSource { get; set; }
    }
}
