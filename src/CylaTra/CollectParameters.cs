/*
 * Turns one drawing element, given by its handle, into four parameter sets: a text list and a
 * dictionary used when writing the АВС property, and a text list and a dictionary used to compare
 * elements. The constructor runs the whole lookup at once, so every public member is filled by the
 * time the object exists. Lib.GetCategorySOLMEREN supplies a product type id, and that id picks
 * which ElementsClasses type reads the element. Each branch calls that type's
 * GetParametersSOLMEREN and GetParametersDuplicate and copies out its parametersSet and
 * parametersDuplicate. Ids with no branch get a one-entry quantity set from Default.
 */
using System.Collections.Generic;
using MAGICOMSRVLib;

namespace CylaTra
{
    /// <summary>
    /// CopySOLMEREN and SOLMEREN_MCad build one instance per element and read its members straight
    /// away. Nothing is recomputed later, so an instance reflects the element only as it was at
    /// construction.
    /// </summary>
    class CollectParameters
    {
        /// <summary>
        /// Text form of the write set, made by calling ToString on what GetParametersSOLMEREN
        /// returns. SOLMEREN_MCad uses it only when it is non-empty and otherwise falls back to the
        /// text Количество=1.
        /// </summary>
        public string parameters { get; set; }
        /// <summary>
        /// Key/value pairs passed to JsonSOLMEREN.GetJson when the АВС property is assigned. In
        /// Default it holds the single pair Количество → 1.
        /// </summary>
        public Dictionary<string, string> parametersForSetDictionary { get; set; }
        /// <summary>
        /// Comparison set as text. CopySOLMEREN splits it on newline characters and shows each
        /// non-empty line as a checkbox, so each criterion must sit on its own line.
        /// </summary>
        public string parametersFilter { get; set; }
        /// <summary>
        /// Comparison set keyed by name. CopySOLMEREN looks up each checked line here, both for the
        /// chosen element and for every candidate.
        /// </summary>
        public Dictionary<string, string> parametersDictionary { get; set; }
        /// <summary>
        /// Public and assigned once in the constructor; changing it afterwards does not refresh the
        /// four parameter members.
        /// </summary>
        public string elementHandle;
        /// <summary>
        /// Used only as the argument to Lib.GetCategorySOLMEREN; the element classes below are
        /// built from the handle alone.
        /// </summary>
        private MagiCAD mcDoc;
        public CollectParameters(MagiCAD mcDoc, string elementHandle)
        {
            this.mcDoc = mcDoc;
            this.elementHandle = elementHandle;
            // Called last so that mcDoc and elementHandle are already set when the lookup runs.
            // Moving it above the assignments would pass a null document and a null handle.
            GetParameters();
        }

        /// <summary>
        /// Every branch, Default included, assigns all four public members. A new branch must do
        /// the same, because CopySOLMEREN reads parametersFilter and parametersDictionary without a
        /// null check.
        /// </summary>
        private void GetParameters()
        {
            string productTypeId = string.Empty;
            // Only the out id matters here; the method's return value is discarded. The id is
            // compared as a string, so leading zeros count: 05068 and 5068 are different keys.
            Lib.GetCategorySOLMEREN(mcDoc, elementHandle, out productTypeId);
            // Several ids share one branch by stacking case labels; for example, 04120 and 04111
            // both build DrainageDevices. To route another id to an existing element class, add a
            // label to that group rather than copying the block.
            switch (productTypeId)
            {
                //Трубы
                // инженерия
                case "05068":
                    {
                        // Each branch has the same shape. It builds the element class from the
                        // handle, then pulls the write data (GetParametersSOLMEREN and
                        // parametersSet) and the comparison data (GetParametersDuplicate and
                        // parametersDuplicate).
                        ElementsClasses.Pipe pipe = new ElementsClasses.Pipe(elementHandle);
                        parameters = pipe.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = pipe.parametersSet;
                        parametersFilter = pipe.GetParametersDuplicate().ToString();
                        parametersDictionary = pipe.parametersDuplicate;
                        break;
                    }
                // водопровод
                case "03068":
                    {
                        ElementsClasses.WaterPipe pipe = new ElementsClasses.WaterPipe(elementHandle);
                        // Here parametersSet is read before GetParametersSOLMEREN is called, the
                        // reverse of the Pipe branch. Statement order differs between branches, so
                        // keep each branch's existing sequence when editing it.
                        parametersForSetDictionary = pipe.parametersSet;
                        parameters = pipe.GetParametersSOLMEREN().ToString();
                        parametersFilter = pipe.GetParametersDuplicate().ToString();
                        parametersDictionary = pipe.parametersDuplicate;
                        break;
                    }
                // канализация
                case "04068":
                    {
                        ElementsClasses.DrainagePipe pipe = new ElementsClasses.DrainagePipe(elementHandle);
                        parametersForSetDictionary = pipe.parametersSet;
                        parameters = pipe.GetParametersSOLMEREN().ToString();
                        parametersFilter = pipe.GetParametersDuplicate().ToString();
                        parametersDictionary = pipe.parametersDuplicate;
                        break;
                    }
                //канализация приборы
                case "04120":
                case "04111":
                    {
                        ElementsClasses.DrainageDevices devices = new ElementsClasses.DrainageDevices(elementHandle);
                        parametersForSetDictionary = devices.parametersSet;
                        parameters = devices.GetParametersSOLMEREN().ToString();
                        parametersFilter = devices.GetParametersDuplicate().ToString();
                        parametersDictionary = devices.parametersDuplicate;
                        break;
                    }
                //канализация ответвление
                case "04069":
                    {
                        ElementsClasses.DrainageBranch branch = new ElementsClasses.DrainageBranch(elementHandle);
                        parametersForSetDictionary = branch.parametersSet;
                        parameters = branch.GetParametersSOLMEREN().ToString();
                        parametersFilter = branch.GetParametersDuplicate().ToString();
                        parametersDictionary = branch.parametersDuplicate;
                        break;
                    }
                //водопровод приборы
                case "03119":
                case "03114":
                    {
                        ElementsClasses.WaterDevices waterDevices = new ElementsClasses.WaterDevices(elementHandle);
                        parametersForSetDictionary = waterDevices.parametersSet;
                        parameters = waterDevices.GetParametersSOLMEREN().ToString();
                        parametersFilter = waterDevices.GetParametersDuplicate().ToString();
                        parametersDictionary = waterDevices.parametersDuplicate;
                        break;
                    }
                //теплоснабжение приборы
                case "05114":
                    {
                        ElementsClasses.HeatingDevice heatingDev = new ElementsClasses.HeatingDevice(elementHandle);
                        // In the heating branches the comparison data is requested first and the
                        // write data afterwards.
                        parametersFilter = heatingDev.GetParametersDuplicate().ToString();
                        parametersForSetDictionary = heatingDev.parametersSet;
                        parameters = heatingDev.GetParametersSOLMEREN().ToString();
                        parametersDictionary = heatingDev.parametersDuplicate;
                        break;
                    }
                //теплоснабжение арматура фитинги
                case "05080":    
                case "05115":
                case "05069":
                case "05104":
                case "05109":
                case "05121":
                case "05118":
                case "05122":
                case "05074":
                // 07117 is the only id in this group without the 05 prefix, yet it is routed to
                // HeatingOuther like the rest.
                case "07117":
                    {
                        ElementsClasses.HeatingOuther heatingOut = new ElementsClasses.HeatingOuther(elementHandle);
                        parametersFilter = heatingOut.GetParametersDuplicate().ToString();
                        parametersForSetDictionary = heatingOut.parametersSet;
                        parameters = heatingOut.GetParametersSOLMEREN().ToString();
                        parametersDictionary = heatingOut.parametersDuplicate;
                        break;
                    }
                //теплоснабжение НЕАРМАТУРА
                case "05082":
                    {
                        // HeatingJamp serves only 05082. The next branch, 05065, carries the same
                        // comment text but builds HeatingPump.
                        ElementsClasses.HeatingJamp heatingJamp = new ElementsClasses.HeatingJamp(elementHandle);
                        parametersFilter = heatingJamp.GetParametersDuplicate().ToString();
                        parametersForSetDictionary = heatingJamp.parametersSet;
                        parameters = heatingJamp.GetParametersSOLMEREN().ToString();
                        parametersDictionary = heatingJamp.parametersDuplicate;
                        break;
                    }
                //теплоснабжение НЕАРМАТУРА
                case "05065":
                    {
                        ElementsClasses.HeatingPump heatingPump = new ElementsClasses.HeatingPump(elementHandle);
                        parametersFilter = heatingPump.GetParametersDuplicate().ToString();
                        parametersForSetDictionary = heatingPump.parametersSet;
                        parameters = heatingPump.GetParametersSOLMEREN().ToString();
                        parametersDictionary = heatingPump.parametersDuplicate;
                        break;
                    }
                //газопровод
                case "11068":
                    {
                        ElementsClasses.GazPipe pipe = new ElementsClasses.GazPipe(elementHandle);
                        parameters = pipe.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = pipe.parametersSet;
                        parametersFilter = pipe.GetParametersDuplicate().ToString();
                        parametersDictionary = pipe.parametersDuplicate;
                        break;
                    }
                //воздуховоды
                case "01068":
                    {
                        ElementsClasses.Duct duct = new ElementsClasses.Duct(elementHandle);
                        parameters = duct.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = duct.parametersSet;
                        parametersFilter = duct.GetParametersDuplicate().ToString();
                        parametersDictionary = duct.parametersDuplicate;
                        break;
                    }
                //воздуховоды оборудование
                case "01054":
                    {
                        ElementsClasses.DuctEquipment ductEquipment = new ElementsClasses.DuctEquipment(elementHandle);
                        parametersForSetDictionary = ductEquipment.parametersSet;
                        parameters = ductEquipment.GetParametersSOLMEREN().ToString();
                        parametersFilter = ductEquipment.GetParametersDuplicate().ToString();
                        parametersDictionary = ductEquipment.parametersDuplicate;
                        break;
                    }
                //воздуховоды арматура и прочее
                case "01077":
                case "01080":
                    {
                        ElementsClasses.DuctOuther ductOuther = new ElementsClasses.DuctOuther(elementHandle);
                        parametersForSetDictionary = ductOuther.parametersSet;
                        parameters = ductOuther.GetParametersSOLMEREN().ToString();
                        parametersFilter = ductOuther.GetParametersDuplicate().ToString();
                        parametersDictionary = ductOuther.parametersDuplicate;
                        break;
                    }
                //воздуховоды коробка
                case "01066":
                    {
                        ElementsClasses.DuctBox box = new ElementsClasses.DuctBox(elementHandle);
                        parameters = box.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = box.parametersSet;
                        parametersFilter = box.GetParametersDuplicate().ToString();
                        parametersDictionary = box.parametersDuplicate;
                        break;
                    }
                //воздуховоды клапаны
                case "01070":
                case "01081":
                    {
                        ElementsClasses.FireDamper firedamper = new ElementsClasses.FireDamper(elementHandle);
                        parameters = firedamper.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = firedamper.parametersSet;
                        parametersFilter = firedamper.GetParametersDuplicate().ToString();
                        parametersDictionary = firedamper.parametersDuplicate;
                        break;
                    }
                //воздуховоды оборудование приемное-неисп
                case "01083":
                    {
                        ElementsClasses.DuctSupplyAir ductSupply = new ElementsClasses.DuctSupplyAir(elementHandle);
                        parameters = ductSupply.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = ductSupply.parametersSet;
                        parametersFilter = ductSupply.GetParametersDuplicate().ToString();
                        parametersDictionary = ductSupply.parametersDuplicate;
                        break;
                    }
                //воздуховоды глушители
                case "01078":
                    {
                        ElementsClasses.Silencer silencer = new ElementsClasses.Silencer(elementHandle);
                        parameters = silencer.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = silencer.parametersSet;
                        parametersFilter = silencer.GetParametersDuplicate().ToString();
                        parametersDictionary = silencer.parametersDuplicate;
                        break;
                    }
                //воздуховоды крестовина
                case "01088":
                case "01069":
                case "01084":
                case "01074":
                    {
                        ElementsClasses.DuctCross ductCross = new ElementsClasses.DuctCross(elementHandle);
                        parameters = ductCross.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = ductCross.parametersSet;
                        parametersFilter = ductCross.GetParametersDuplicate().ToString();
                        parametersDictionary = ductCross.parametersDuplicate;
                        break;
                    }
                //воздуховоды НЕАРМАТУРА переход
                case "01082":
                    {
                        // Each case body is its own braced block, so the name ductCross can be
                        // declared again here and in the following branches for different classes
                        // without a clash.
                        ElementsClasses.DuctJamp ductCross = new ElementsClasses.DuctJamp(elementHandle);
                        parameters = ductCross.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = ductCross.parametersSet;
                        parametersFilter = ductCross.GetParametersDuplicate().ToString();
                        parametersDictionary = ductCross.parametersDuplicate;
                        break;
                    }
                //воздуховоды диффузоры
                case "01092":
                    {
                        ElementsClasses.DuctClimateBeam ductCross = new ElementsClasses.DuctClimateBeam(elementHandle);
                        parameters = ductCross.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = ductCross.parametersSet;
                        parametersFilter = ductCross.GetParametersDuplicate().ToString();
                        parametersDictionary = ductCross.parametersDuplicate;
                        break;
                    }
                //воздуховоды гибкие воздуховоды
                case "01090":
                case "01089":
                    {
                        ElementsClasses.DuctSpart ductCross = new ElementsClasses.DuctSpart(elementHandle);
                        parameters = ductCross.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = ductCross.parametersSet;
                        parametersFilter = ductCross.GetParametersDuplicate().ToString();
                        parametersDictionary = ductCross.parametersDuplicate;
                        break;
                    }
                //воздуховоды устройство вытяжных
                case "02072":
                    {
                        ElementsClasses.ExtractAirDevices ductCross = new ElementsClasses.ExtractAirDevices(elementHandle);
                        parameters = ductCross.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = ductCross.parametersSet;
                        parametersFilter = ductCross.GetParametersDuplicate().ToString();
                        parametersDictionary = ductCross.parametersDuplicate;
                        break;
                    }
                //воздуховоды Выброс
                case "09056":
                case "08053":
                    {
                        ElementsClasses.ExhoustAir ductCross = new ElementsClasses.ExhoustAir(elementHandle);
                        parameters = ductCross.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = ductCross.parametersSet;
                        parametersFilter = ductCross.GetParametersDuplicate().ToString();
                        parametersDictionary = ductCross.parametersDuplicate;
                        break;
                    }
                //газ приборы
                case "11125":
                case "11039":
                    {
                        ElementsClasses.GazDevices devices = new ElementsClasses.GazDevices(elementHandle);
                        parameters = devices.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = devices.parametersSet;
                        parametersFilter = devices.GetParametersDuplicate().ToString();
                        parametersDictionary = devices.parametersDuplicate;
                        break;
                    }
                //воздуховоды фанкойлы
                case "06055":
                    {
                        // Ids are matched exactly, so any other code beginning with 06 still falls
                        // through to Default.
                        ElementsClasses.Funcoil devices = new ElementsClasses.Funcoil(elementHandle);
                        parameters = devices.GetParametersSOLMEREN().ToString();
                        parametersForSetDictionary = devices.parametersSet;
                        parametersFilter = devices.GetParametersDuplicate().ToString();
                        parametersDictionary = devices.parametersDuplicate;
                        break;
                    }
                // Reached for any id without a label, including an empty one. The element then
                // gets only a quantity entry instead of class-specific parameters.
                default:
                    {
                        Default();
                        break;
                    }
            }
        }

        /// <summary>
        /// Gives all four members the same single entry so callers see matching text and
        /// dictionaries. parameters and parametersFilter read Количество=1, and both dictionaries
        /// map Количество to 1.
        /// </summary>
        private void Default()
        {
            parameters = "Количество=1";
            parametersForSetDictionary = new Dictionary<string, string>();
            // The dictionaries are created here because no element class supplies them on this
            // path.
            parametersForSetDictionary.Add("Количество", "1");
            parametersFilter = "Количество=1";
            parametersDictionary = new Dictionary<string, string>();
            parametersDictionary.Add("Количество", "1");
        }
    }
}
