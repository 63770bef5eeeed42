/*
 * Unit tests for connection sizing in Lib, the parameters CollectParameters gathers for a part,
 * the StringBuilderSOLMEREN text builder and the digit check on strings. Each test first loads
 * parts through Host.Open and then reads them back through Host.MagiCAD. Expected values are built
 * from the same inputs the parts carry.
 */
using System;
using Xunit;

namespace CylaTra.Tests
{
    /// <summary>
    /// Правила, на которых стоят работы: размеры соединений, сбор параметров по категории, строки параметров.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Builds one connection fragment with shape ID 0 and a diameter. Tests join two fragments
        /// to give a part two connections.
        /// </summary>
        private static string Round(int diameter)
        {
            return $"<Connection><DuctSize><Shape><ID>0</ID></Shape><Diameter>{diameter}</Diameter></DuctSize></Connection>";
        }

        /// <summary>
        /// Same fragment with shape ID 1, carrying a width and height instead of a diameter.
        /// </summary>
        private static string Rectangle(int width, int height)
        {
            return $"<Connection><DuctSize><Shape><ID>1</ID></Shape><Width>{width}</Width><Height>{height}</Height></DuctSize></Connection>";
        }

        [Fact]
        public void ConnectionSize_GivesTheCommonDiameterOrThePerimeter()
        {
            Host.Open(Host.Part("1A", "1", "69", Round(125) + Round(125)), Host.Part("1B", "1", "69", Round(125) + Round(160)), Host.Part("1C", "1", "69", Rectangle(300, 200) + Rectangle(300, 200)));
            // Two equal round connections should give that diameter. Different diameters should
            // leave both outputs empty. Two equal rectangles should give the perimeter, 2 × (300 +
            // 200) = 1000.
            Lib.GetConnectionSize(Host.MagiCAD, "1A", out string perimeter, out string diameter);
            Assert.Equal(("", "125"), (perimeter, diameter));
            Lib.GetConnectionSize(Host.MagiCAD, "1B", out perimeter, out diameter);
            Assert.Equal(("", ""), (perimeter, diameter));
            Lib.GetConnectionSize(Host.MagiCAD, "1C", out perimeter, out diameter);
            Assert.Equal(("1000", ""), (perimeter, diameter));
        }

        [Fact]
        public void CollectParameters_ChoosesTheClassByCategoryElseCountsOne()
        {
            // Part 1A has shape ID 1 at 300 by 200, so its perimeter is expected as 1000. Part 1B
            // uses codes that choose no class.
            Host.Open(Host.Part("1A", "1", "68", "<Shape><ID>1</ID></Shape><Width>300</Width><Height>200</Height><Length>2000</Length>"), Host.Part("1B", "99", "999"));
            CollectParameters duct = new CollectParameters(Host.MagiCAD, "1A");
            Assert.Equal("Прямоугольный", duct.parametersForSetDictionary["Тип сечения"]);
            Assert.Equal("1000", duct.parametersForSetDictionary["Периметр"]);
            // Both attributes are expected empty after construction, so the joined text is just
            // the separator.
            Assert.Equal(";", Host.MagiCAD.getPartAttString("1A", "/Part/PV1") + ";" + Host.MagiCAD.getPartAttString("1A", "/Part/PV2"));
            CollectParameters other = new CollectParameters(Host.MagiCAD, "1B");
            // With no class chosen, the parameter string falls back to a count of one.
            Assert.Equal("Количество=1", other.parameters);
            Assert.Equal("1", other.parametersDictionary["Количество"]);
        }

        [Fact]
        public void ElementClasses_WaterPipeDuplicatesDrainageBranchNamesItsComponentAndLengthRectangularBendItsSizeGasPipeAreaInSquareMetres()
        {
            Host.Open(Host.Pipe("1A", 50, system: "3"), Host.Part("1B", "4", "69", "<Product><Type><Name>Тройник</Name></Type></Product><ProductKey>TR-110</ProductKey><Length>150</Length>"), Host.Pipe("1C", 50, system: "11"),
                Host.Part("1D", "1", "90", "<Shape><ID>1</ID></Shape><Width>300</Width><Height>200</Height>"));
            Assert.Equal("50", new CollectParameters(Host.MagiCAD, "1A").parametersDictionary["Диаметр"]);
            CollectParameters branch = new CollectParameters(Host.MagiCAD, "1B");
            // The component comes from the ProductKey element and the length from the Length
            // element.
            Assert.Equal("TR-110", branch.parametersDictionary["Компонент"]);
            Assert.Equal("150", branch.parametersForSetDictionary["Длина"]);
            Assert.Equal("300x200", new CollectParameters(Host.MagiCAD, "1D").parametersForSetDictionary["Размер соединения"]);
            // The expected area is built from the same double expression and formatted with
            // ToString, so the digits match exactly.
            Assert.Equal((Math.PI * 55 * 1000 / 1000000).ToString(), new CollectParameters(Host.MagiCAD, "1C").parametersForSetDictionary["Площадь"]);
        }

        [Fact]
        public void StringBuilderSOLMEREN_DropsZerosAndRoundsToThreeDigits()
        {
            StringBuilderSOLMEREN builder = new StringBuilderSOLMEREN();
            // Zero given as a string, an int or a double, and a null string, should all add
            // nothing.
            builder.Append("0");
            builder.Append(0);
            builder.Append(0.0);
            builder.Append((string)null);
            builder.Append("Длина=");
            builder.Append(12);
            builder.Append(";");
            builder.Append(1.23456);
            // 1.23456 rounded to three digits is 1.235. Formatting it with ToString keeps the
            // current culture's decimal separator in the expected text.
            Assert.Equal("Длина=12;" + 1.235.ToString(), builder.ToString());
        }

        [Fact]
        public void IsAllStringsNoNullAndDigital_RejectsEmptyZeroAndLetters()
        {
            Assert.True(Lib.IsAllStringsNoNullAndDigital("12", "3.5"));
            Assert.False(Lib.IsAllStringsNoNullAndDigital("12", ""));
            // A zero string is rejected, just like an empty string or one containing letters.
            Assert.False(Lib.IsAllStringsNoNullAndDigital("0"));
            Assert.False(Lib.IsAllStringsNoNullAndDigital("12", "DN50"));
        }
    }
}
