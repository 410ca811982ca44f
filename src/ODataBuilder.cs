/*
 * Turns table metadata supplied as FileEntry lists into an OData EDM model. Each table becomes an
 * entity type, its fixed and elastic fields become structural properties, its relations become
 * navigation properties, and two CLR enums become EDM enum types. A per-table override dictionary,
 * written by hand in the constructor and then extended by the nested AutoOverrides methods, can
 * hide, rename, retype, group or convert fields before they reach the model. For every part to be
 * present, the builder calls run in this order: container, common types, entities, relations,
 * sets, then GetModel; functions need the container first. BuildEntities also records a JSON
 * layout of each table, which SaveJson writes to a file.
 */
using Microsoft.OData.Edm;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WebServices.Models.OData;
using WebServices.Native;
using WebServices.Models.Enums;
using Pilot.Shared.Models;
using Newtonsoft.Json;
using WebServices.Models;
using System.IO;
using Microsoft.OData.Edm.Validation;
using System.Xml;

namespace WebServices
{
    /// <summary>
    /// Holds the model under construction and the maps that let other code get from an entity set
    /// or entity type back to its FileEntry. Every Build method returns this, so the steps can be
    /// chained in one expression. All state lives in instance fields and grows as the Build methods
    /// run, so one builder produces one model.
    /// </summary>
    public class ODataBuilder
    {
        /// <summary>
        /// Namespace for every element this builder declares: table entity types, complex group
        /// types, enums, the Contains function and the container. A table named SO becomes the type
        /// Pilot.NS.SO, and the line-item group becomes Pilot.NS.SO_LineItem.
        /// </summary>
        private static readonly string PilotNamespace = "Pilot.NS";

        /// <summary>
        /// The caller's dictionary, held by reference, so every entry BuildEntities writes under a
        /// table name is visible to the caller as well. BuildEntityRelations and BuildSets iterate
        /// all of its values, including any entry the caller put in before the build started.
        /// </summary>
        private readonly Dictionary<string, FileEntry> entityTypes;
        /// <summary>
        /// Filled by BuildSets: maps each entity set back to the FileEntry it came from, so code
        /// that holds only an EDM set can reach the table's field, relation and override
        /// definitions.
        /// </summary>
        public Dictionary<IEdmEntitySet, FileEntry> SetsToFileEntry { get; }
        /// <summary>
        /// Filled by BuildEntities for each table whose entity type ends up with at least one
        /// declared property; a table dropped for having none never appears here.
        /// </summary>
        public Dictionary<IEdmEntityType, FileEntry> EntityToFileEntry { get; }
        /// <summary>
        /// Maps a CLR enum type to the EDM enum BuildEnum made for it. BuildEntities resolves an
        /// override's EnumType through this map, so an enum is only applied to a field if
        /// BuildCommonTypes ran before BuildEntities.
        /// </summary>
        private readonly Dictionary<Type, EdmEnumType> enumTypes;

        /// <summary>
        /// Null until BuildDefaultContainer runs; BuildFunctions and BuildSets both dereference it
        /// and throw NullReferenceException if called before that.
        /// </summary>
        private EdmEntityContainer defaultContainer;
        /// <summary>
        /// The single model every Build step adds to; GetModel returns this same instance.
        /// </summary>
        private EdmModel model;
        /// <summary>
        /// Collects one JSON object per table kept by BuildEntities; SaveJson serializes the whole
        /// array.
        /// </summary>
        private JArray pilotTables;

        // Override tables
        private const char Separator = '\xff';
        private const char SubSeparator = '\xfe';
        /// <summary>
        /// Override rules keyed by table name and matched in BuildEntities against FileEntry.Name
        /// with the dictionary's default ordinal, case-sensitive comparison. The constructor's
        /// hand-written entries are created first and AddAutoOverrides then adds to the same
        /// objects, so both sets of rules end up on one TableOverrideInfo for tables such as SO or
        /// NAME.
        /// </summary>
        private readonly Dictionary<string, TableOverrideInfo> overrides;

        /// <summary>
        /// Creates the empty model and lookup maps, builds the override table and lets
        /// AddAutoOverrides extend it. Nothing is added to the model here; the Build methods do
        /// that, in order, afterwards.
        /// </summary>
        public ODataBuilder(Dictionary<string, FileEntry> entityTypes)
        {
            SetsToFileEntry = new Dictionary<IEdmEntitySet, FileEntry>();
            EntityToFileEntry = new Dictionary<IEdmEntityType, FileEntry>();
            enumTypes = new Dictionary<Type, EdmEnumType>();

            // A fresh EdmModel starts with no elements; the container, enums, function, entity
            // types and complex types are all added later by the Build methods.
            model = new EdmModel();
            pilotTables = new JArray();

            // Each TableOverrideInfo is built by chaining AddComplexType and AddPropertyOverride,
            // which return the same instance. For SO, the LineItems group is a collection, and
            // every override naming ComplexField LineItems puts that field or relation on the
            // SO_LineItem type instead of on SO; EndUser there targets the NAME table. NAME gets a
            // Phones collection the same way and points Customer, Vendor and Employee at AR, AP
            // and EMP. Overrides with Skip set drop the field from both the model and the JSON
            // layout. Rules are matched by field or relation name, so a misspelt key is simply
            // never found.
            overrides = new Dictionary<string, TableOverrideInfo>()
            {
                // SO has repeating field names within LineItems dataset
                { "SO", new TableOverrideInfo(PrimaryModules.SalesOrderEntry)
                    .AddComplexType(
                        new ComplexTypeDef(
                            SalesOrder_LineItem, "LineItems", true)
                    )
                    .AddPropertyOverride("OrderNumber", new ElasticOverride() )
                    .AddPropertyOverride("Name", new RelationOverride())
                    .AddPropertyOverride("ShipVia", new ElasticOverride() )
                    .AddPropertyOverride("Comments", new ElasticOverride() { IsCollection = ElasticCollectionType.MultilineString } )
                    .AddPropertyOverride("Inventory", new RelationOverride() { ComplexField = "LineItems" } )
                    .AddPropertyOverride("EndUser", new RelationOverride() { ComplexField = "LineItems", TableDADName = "NAME" } )
                    .AddPropertyOverride("UnitPrice", new ElasticOverride() { ComplexField = "LineItems" })
                    .AddPropertyOverride("OriginalQuantity", new ElasticOverride() { PublicType = Microsoft.OData.Edm.EdmPrimitiveTypeKind.Int32, ComplexField = "LineItems" })
                    .AddPropertyOverride("UnitOfMeasure", new ElasticOverride() { ComplexField = "LineItems" })
                    .AddPropertyOverride("Packaging", new ElasticOverride() { ComplexField = "LineItems" })
                    .AddPropertyOverride("Description", new ElasticOverride() { ComplexField = "LineItems" })
                    .AddPropertyOverride("RawSize", new ElasticOverride() { ComplexField = "LineItems" })
                    .AddPropertyOverride("Treat", new ElasticOverride() { ComplexField = "LineItems" })
                    .AddPropertyOverride("Program", new ElasticOverride() { ComplexField = "LineItems" })
                    .AddPropertyOverride("FlagString", new ElasticOverride() { EnumType = typeof(SalesOrderStatuses) } )
                },
                { "INVENTORY", new TableOverrideInfo( PrimaryModules.InventoryMaintenance )
                    .AddPropertyOverride("Number", new ElasticOverride(){ })
                    .AddPropertyOverride("Specie", new ElasticOverride() { } )
                    .AddPropertyOverride("Variety", new ElasticOverride() { } )
                    .AddPropertyOverride("Onhand", new FixedOverride()
                    {
                        PublicType = Microsoft.OData.Edm.EdmPrimitiveTypeKind.Double,
                        GetValue = (record, index) =>
                        {
                            // Onhand is stored as a 64-bit integer scaled by 10000, so a stored
                            // 125000 reads back as 12.5 and a stored 5 as 0.0005.
                            return record.GetFixedField64(index) / 10000d;
                        },
                        SetValue = (record, index, value) =>
                        {
                            // Reverses the scaling on write: 12.5 becomes 125000. The cast to long
                            // truncates toward zero, so 1.23456 gives 12345.6 and is stored as
                            // 12345. Convert.ToDouble takes the double or the long that Json.NET
                            // keeps for a number token, so 12 is stored as 120000.
                            record.PutFixedField64(index, (long)(10000d*Convert.ToDouble(value.Value)));
                        }
                    })
                },
                { "LOT", new TableOverrideInfo( PrimaryModules.InventoryMaintenance )
                    .AddPropertyOverride("Number", new ElasticOverride() { } )
                    .AddPropertyOverride("OnHand", new FixedOverride(){
                        PublicType = EdmPrimitiveTypeKind.Double,
                        GetValue = (record, index) =>
                        {
                            // Same 10000 scaling as INVENTORY Onhand: a stored 30000 is returned
                            // as 3.0, boxed as a double by the lambda's object return.
                            return record.GetFixedField64(index) / 10000d;
                        },
                        SetValue = (record, index, value) =>
                        {
                            // Stores 3.0 as 30000. Fractions below 1/10000 are cut off by the long
                            // cast, and, as with Onhand, value.Value may hold a double or a long.
                            record.PutFixedField64(index, (long)(10000d*Convert.ToDouble(value.Value)));
                        }
                    })
                        .AddPropertyOverride("GerminationPercentage", new ElasticOverride(){
                            PublicType = EdmPrimitiveTypeKind.Double,
                                GetValue = (record, index) =>
                                {
                                    // GerminationPercentage is held as a double scaled by 100, so
                                    // a stored 9500 is exposed as 95 and a stored 9550 as 95.5.
                                    // The 0 passed as the second argument is the same on read and
                                    // write, so both sides address the same stored value.
                                    return record.GetFieldDouble(index, 0)/100d;
                                },
                                SetValue = (record, index, value) =>
                                {
                                    // Writes 95 back as the text of 9500. The value travels
                                    // through PutField as a string built by ToString, not as a
                                    // number, and there is no rounding, so any fraction left after
                                    // scaling stays in the text.
                                    record.PutField(index, 0, (100d * Convert.ToDouble(value.Value)).ToString());
                                }
                        } )
                        .AddPropertyOverride("UnitCost", new ElasticOverride(){
                            PublicType = EdmPrimitiveTypeKind.Double,
                                GetValue = (record, index) =>
                                {
                                    // UnitCost uses the 10000 scale like OnHand but reads through
                                    // GetFieldDouble rather than the fixed 64-bit accessor: a
                                    // stored 25000 is exposed as 2.5.
                                    return record.GetFieldDouble(index, 0)/10000d;
                                },
                                SetValue = (record, index, value) =>
                                {
                                    // Writes 2.5 as the string form of 25000. Unlike the
                                    // fixed-field setters there is no cast to long, so a fraction
                                    // left after scaling is kept in the stored text instead of
                                    // being truncated.
                                    record.PutField(index, 0, (10000d * Convert.ToDouble(value.Value)).ToString());
                                }
                        } )
                        .AddPropertyOverride("UnitOfMeasure", new FixedOverride()
                        {
                            EnumType = typeof(UnitOfMeasure),
                                GetValue = (record, index) =>
                                {
                                    // Reads a 16-bit code and converts it to the enum with the
                                    // FromCode extension, so the link between stored codes and
                                    // enum members lives there, not here. The EDM property only
                                    // has the UnitOfMeasure enum type if BuildCommonTypes ran
                                    // before BuildEntities; otherwise BuildEntities falls back to
                                    // the override's PublicType or, when that is None, to the
                                    // field's stored type.
                                    return ((int)record.GetFixedField16(index)).FromCode();
                                },
                                SetValue = (record, index, value) =>
                                {
                                    // Accepts either a JSON integer, used directly as the enum's
                                    // numeric value, or a string handed to Enum.TryParse, which
                                    // takes a member name or a numeric string such as "3"; a
                                    // string that fails to parse becomes 0. So integer token 3
                                    // becomes (UnitOfMeasure)3 and an unknown name becomes
                                    // (UnitOfMeasure)0. ToUInt16Code then turns the enum into the
                                    // 16-bit code that PutFixedField16 stores.
                                    record.PutFixedField16(index, ((UnitOfMeasure)(value.Type == JTokenType.Integer ? Convert.ToInt32(value.Value) :
                                                    (Enum.TryParse((string)value.Value, out UnitOfMeasure uom) ? (int)uom : 0)))
                                            .ToUInt16Code());
                                }
                        } )
                },
                { "TJ", new TableOverrideInfo( PrimaryModules.TransactionJournal ) },
                { "NAME", new TableOverrideInfo( PrimaryModules.TransactionJournal )
                    .AddPropertyOverride("Zip", new ElasticOverride(ElasticCollectionType.None))
                    .AddPropertyOverride("Customer", new RelationOverride(){TableDADName = "AR"})
                    .AddPropertyOverride("Vendor", new RelationOverride(){TableDADName = "AP"})
                    .AddPropertyOverride("Employee", new RelationOverride(){TableDADName = "EMP"})
                    .AddPropertyOverride("ObsPassword", new ElasticOverride(){ Skip = true })
                    .AddPropertyOverride("ObsQuestion", new ElasticOverride(){ Skip = true })
                    .AddComplexType( new ComplexTypeDef( ODataBuilder.Name_Phone, "Phones", true ))
                    .AddPropertyOverride("Telephone", new ElasticOverride(){ ComplexField = "Phones"})
                    .AddPropertyOverride("TelephoneLabel", new ElasticOverride(){ ComplexField = "Phones"})
                    .AddPropertyOverride("TelephoneExtension", new ElasticOverride(){ ComplexField = "Phones"})
                    .AddPropertyOverride("TelephoneCountry", new ElasticOverride(){ ComplexField = "Phones"})
                },
                { "AR", new TableOverrideInfo(PrimaryModules.SalesOrderEntry)
                    .AddPropertyOverride("Comments", new ElasticOverride(ElasticCollectionType.MultilineString))
                    .AddPropertyOverride("Password", new ElasticOverride(){Skip = true})
                },
                { "FINANCE", new TableOverrideInfo(PrimaryModules.None)
                    .AddPropertyOverride("ConsolidatePassword", new ElasticOverride(){ Skip = true })
                 }
            };

            this.entityTypes = entityTypes;

            // Runs after the hand-written entries exist, so each AutoOverrides method finds SO,
            // INVENTORY, LOT, TJ, NAME and AR already present and adds to those objects instead of
            // replacing them; the other tables get a fresh TableOverrideInfo created inside the
            // AutoOverrides method.
            AddAutoOverrides();
        }

        /// <summary>
        /// Entity type name for the SO line-item group. The constructor's initializer reads it,
        /// which works because static property initializers finish before any instance constructor
        /// runs.
        /// </summary>
        public static string SalesOrder_LineItem { get; } = "SO_LineItem";
        /// <summary>
        /// Entity type name for the NAME table's Phones group, used in the constructor the same way
        /// as SalesOrder_LineItem.
        /// </summary>
        public static string Name_Phone { get; } = "Phone";

        /// <summary>
        /// Creates the model's entity container, named DefaultContainer in Pilot.NS, and adds it to
        /// the model. It must be the first Build call, because BuildFunctions adds a function
        /// import to this container and BuildSets adds every entity set to it.
        /// </summary>
        public ODataBuilder BuildDefaultContainer()
        {
            defaultContainer = new EdmEntityContainer(PilotNamespace, "DefaultContainer");
            model.AddElement(defaultContainer);

            return this;
        }

        /// <summary>
        /// Builds the shared enum types. It has to run before BuildEntities, whose enum overrides
        /// only resolve against enums already recorded in enumTypes, and only once, because
        /// recording the same enum twice throws from Dictionary.Add.
        /// </summary>
        public ODataBuilder BuildCommonTypes()
        {
            BuildEnums();

            return this;
        }

        /// <summary>
        /// Declares an unbound function Contains with two non-nullable string parameters, container
        /// and value, and a non-nullable Boolean result, and exposes it through a function import
        /// in the default container so queries can call it by name. This method only puts the
        /// signature into the model.
        /// </summary>
        public ODataBuilder BuildFunctions()
        {
            // Define the operation
            var function = new EdmFunction(
                PilotNamespace,
                "Contains",
                EdmCoreModel.Instance.GetBoolean(false)
        );

            // Add parameters to the operation
            function.AddParameter(new EdmOperationParameter(function, "container", EdmCoreModel.Instance.GetString(false)));
            // Parameters are added in order, so container is the first argument and value the
            // second.
            function.AddParameter(new EdmOperationParameter(function, "value", EdmCoreModel.Instance.GetString(false)));

            // The function has to be a model element in its own right; adding the import to the
            // container below does not by itself declare the function in the model.
            model.AddElement(function);

            // Needs defaultContainer, so BuildDefaultContainer must already have run; otherwise
            // this line throws NullReferenceException.
            defaultContainer.AddFunctionImport(function);

            return this;
        }

        /// <summary>
        /// Builds the two enums that override rules refer to: SalesOrderStatuses, used by the SO
        /// FlagString field, and UnitOfMeasure, used by LOT's fixed UnitOfMeasure field. An
        /// override naming any other enum type finds nothing in enumTypes and falls back to a
        /// primitive type.
        /// </summary>
        private void BuildEnums()
        {
            BuildEnum<SalesOrderStatuses>();
            BuildEnum<UnitOfMeasure>();
        }

        /// <summary>
        /// Mirrors a CLR enum as an EdmEnumType of the same simple name in Pilot.NS, copying every
        /// member name with its numeric value and carrying over whether the enum is marked [Flags].
        /// </summary>
        private void BuildEnum<T> () where T : Enum
        {
            Type t = typeof(T);
            // GetCustomAttributes with inherit false looks only at the enum itself. A [Flags]
            // attribute makes the EDM enum a flags enum, so combined member values are accepted in
            // the model.
            bool isFlag = t.GetCustomAttributes(typeof(FlagsAttribute), false)?.Length > 0;

            // The type name is t.Name without its CLR namespace, so UnitOfMeasure becomes
            // Pilot.NS.UnitOfMeasure in the model.
            var enumType = new EdmEnumType(PilotNamespace, t.Name, isFlags: isFlag);

            // Enum.GetNames and Enum.GetValues return members in the same order, sorted by value,
            // which is what lets names[i] and values[i] describe the same member in the loop
            // below.
            var names = Enum.GetNames(t);
            T[] values = (T[])Enum.GetValues(t);
            for (int i = 0; i < names.Length; ++i)
            {
                // Convert.ToInt64 reads the member's underlying value whatever its integral type;
                // a ulong-based member above long.MaxValue would make it throw OverflowException.
                long val = Convert.ToInt64(values[i]);
                enumType.AddMember(names[i], new EdmEnumMemberValue(val));
            }

            // The enum is added to the model first and recorded in enumTypes second; a repeated
            // call for the same enum throws ArgumentException at the Add below.
            model.AddElement(enumType);
            enumTypes.Add(t, enumType);
        }

        /// <summary>
        /// Maps a stored field-type code to an EDM primitive kind. Only the low seven bits are
        /// compared, so a code with bit 7 set maps like the code without it: 136 &amp; 127 is 8,
        /// which gives String. Codes with no case, such as 11, 12, 16, 17 and 19, return None.
        /// FieldTypeToString below uses the same cases, so a new code needs a case in both.
        /// </summary>
        public static EdmPrimitiveTypeKind FieldTypeToEdmType(int fType)
        {
            switch(fType & 127) 
            {
                // BYTE
                case BelrelorConstants.DataTypes._BYTE:
                    return EdmPrimitiveTypeKind.Byte;
                // INT16
                case BelrelorConstants.DataTypes._WORD:
                    return EdmPrimitiveTypeKind.Int16;
                    // INT32
                case BelrelorConstants.DataTypes._LWORD:
                    return EdmPrimitiveTypeKind.Int32;
                    // INT64
                case BelrelorConstants.DataTypes._DBLLWORD:
                    return EdmPrimitiveTypeKind.Int64;
                    // SINGLE
                case BelrelorConstants.DataTypes._FLOAT:
                    return EdmPrimitiveTypeKind.Single;
                    // DOUBLE
                case BelrelorConstants.DataTypes._DBLFLOAT:
                    return EdmPrimitiveTypeKind.Double;
                    // BUFFER
                case BelrelorConstants.DataTypes._BUFFER:
                    // BUFFER and SOUND EX (case 9) both map to Stream, so both are exposed as
                    // binary data rather than as text.
                    return EdmPrimitiveTypeKind.Stream;
                    // STRING
                case BelrelorConstants.DataTypes._STRING:
                    return EdmPrimitiveTypeKind.String;
                    // SOUND EX
                case BelrelorConstants.DataTypes._SOUNDEX:
                    return EdmPrimitiveTypeKind.Stream;
                    // DATE
                case BelrelorConstants.DataTypes._DATE:
                    return EdmPrimitiveTypeKind.Date;
                    // BIT_BYTE
                case BelrelorConstants.DataTypes._BITBYTE:
                    // The BIT_ codes map to the same widths as their plain counterparts: BIT_BYTE
                    // to Byte, BIT_INT16 to Int16, BIT_INT32 to Int32 and BIT_INT64 to Int64.
                    return EdmPrimitiveTypeKind.Byte;
                    // BIT_INT16
                case BelrelorConstants.DataTypes._BITWORD:
                    return EdmPrimitiveTypeKind.Int16;
                    // BIT_INT32
                case BelrelorConstants.DataTypes._BITLWORD:
                    return EdmPrimitiveTypeKind.Int32;
                    // BIT_INT64
                case BelrelorConstants.DataTypes._BITLLWORD:
                    // Case 20 sits between 15 and 18, but a switch matches by value, so its
                    // position has no effect on the result.
                    return EdmPrimitiveTypeKind.Int64;
                    // FLAG_STRING
                case BelrelorConstants.DataTypes._FLAGSTRING:
                    // FLAG_STRING is exposed as a plain string unless an override gives the field
                    // an enum, as SO does for FlagString.
                    return EdmPrimitiveTypeKind.String;
                    // NONE
                default:
                    // None marks an unmapped code; BuildEntities gives fixed fields that have no
                    // override or no type of their own no EDM type for it.
                    return EdmPrimitiveTypeKind.None;
            }
        }

        /// <summary>
        /// The non-nullable EDM type of a stored field-type code, or null for an unmapped code.
        /// </summary>
        private static IEdmTypeReference FieldTypeToEdmTypeReference(int fType)
        {
            var kind = FieldTypeToEdmType(fType);
            return kind == EdmPrimitiveTypeKind.None ? null : EdmCoreModel.Instance.GetPrimitive(kind, false);
        }

        /// <summary>
        /// Gives the readable type name written into each fixed field's Type entry in the JSON
        /// layout. It uses the same low-seven-bit mask and the same cases as FieldTypeToEdmType, so
        /// 136 is written as String.
        /// </summary>
        private static string FieldTypeToString(int fType) 
        {
            switch(fType & 127)
            {
                // BYTE
                case BelrelorConstants.DataTypes._BYTE:
                    return "Byte";
                    // INT16
                case BelrelorConstants.DataTypes._WORD:
                    return "Int16";
                    // INT32
                case BelrelorConstants.DataTypes._LWORD:
                    return "Int32";
                    // INT64
                case BelrelorConstants.DataTypes._DBLLWORD:
                    return "Int64";
                    // SINGLE
                case BelrelorConstants.DataTypes._FLOAT:
                    return "Single";
                    // DOUBLE
                case BelrelorConstants.DataTypes._DBLFLOAT:
                    return "Double";
                    // BUFFER
                case BelrelorConstants.DataTypes._BUFFER:
                    return "Buffer";
                    // STRING
                case BelrelorConstants.DataTypes._STRING:
                    return "String";
                    // SOUND EX
                case BelrelorConstants.DataTypes._SOUNDEX:
                    // Here BUFFER and SOUND EX keep distinct names, Buffer and SoundEx, even
                    // though both become Stream in the model, so the JSON still tells them apart.
                    return "SoundEx";
                    // DATE
                case BelrelorConstants.DataTypes._DATE:
                    return "Date";
                    // BIT_BYTE
                case BelrelorConstants.DataTypes._BITBYTE:
                    return "BitByte";
                    // BIT_INT16
                case BelrelorConstants.DataTypes._BITWORD:
                    return "BitInt16";
                    // BIT_INT32
                case BelrelorConstants.DataTypes._BITLWORD:
                    return "BitInt32";
                    // BIT_INT64
                case BelrelorConstants.DataTypes._BITLLWORD:
                    return "BitInt64";
                    // FLAG_STRING
                case BelrelorConstants.DataTypes._FLAGSTRING:
                    return "FlagString";
                    // NONE
                default:
                    // Codes with no case are written as None in the JSON layout.
                    return "None";
            }
        }

        /// <summary>
        /// Converts each table into an entity type. For one table the steps are: attach override
        /// rules and complex groups, add fixed fields, add elastic fields, add calculated
        /// properties, record relations, pick keys, and finally keep the type only if it has at
        /// least one property. Navigation properties for relations are not created here, because
        /// their target types may not exist yet; BuildEntityRelations does that in a second pass.
        /// </summary>
        public ODataBuilder BuildEntities(IReadOnlyDictionary<string, List<FileEntry>> fileEntries)
        {
            // Each dictionary value is the list of FileEntry records for one table; only the first
            // element is used as the table's descriptor.
            foreach (var table in fileEntries)
            {
                List<FileEntry> entries = table.Value;
                // First throws InvalidOperationException if a table's list is empty, which stops
                // the whole build at that table.
                FileEntry idEntry = entries.First();

                // The FileEntry name becomes the entity type name and the key into both overrides
                // and entityTypes, so it has to match an override key such as SO or INVENTORY
                // exactly for the rules to apply.
                string tableName = idEntry.Name;
                EdmEntityType entityType = new EdmEntityType(ODataBuilder.PilotNamespace, tableName);

                // tableDef gathers this table's JSON layout; it is only added to pilotTables if
                // the table keeps at least one property.
                var tableDef = new JObject();
                tableDef.Add("Id", idEntry.Id);
                tableDef.Add("DadName", tableName);

                // The entity type is attached before any field is processed, so the FileEntry
                // carries it even when the table is later dropped for having no properties.
                idEntry.EdmEntityType = entityType;

                // overrideInfo stays null for a table without rules; the ?. checks below then send
                // every field and relation down the default path.
                if ( overrides.TryGetValue(tableName, out var overrideInfo))
                {
                    idEntry.OverrideInfo = overrideInfo;
                        
                    // Complex groups are created before any field, because elastic fields and
                    // relations naming a ComplexField look their target type up in
                    // idEntry.ComplexFields, which must be filled first.
                    if (overrideInfo.ComplexTypes != null)
                    {
                        idEntry.ComplexFields = new Dictionary<string, ComplexTypeDef>();

                        foreach(var cx in overrideInfo.ComplexTypes.Values)
                        {
                            // Each group becomes its own entity type, such as
                            // Pilot.NS.SO_LineItem, added straight to the model. It gets no entity
                            // set, so clients reach its rows only through the navigation property
                            // added below.
                            var complexEntityType = model.AddEntityType(ODataBuilder.PilotNamespace, cx.TypeName);
                            cx.EdmType = complexEntityType;

                            // An Int32 Index property is the group type's key, so each row of a
                            // collection, for example one sales-order line, can be told apart from
                            // the others.
                            complexEntityType.AddKeys(new[]{
                                complexEntityType.AddStructuralProperty("Index", EdmPrimitiveTypeKind.Int32)
                            });

                            // Keyed by FieldName, for example LineItems or Phones, which is the
                            // same string overrides put in ComplexField.
                            idEntry.ComplexFields.Add(cx.FieldName, cx);

                            // The owning entity reaches the group through a navigation property
                            // named after the group, with ContainsTarget false; it is many-valued
                            // for collection groups such as LineItems and Phones and zero-or-one
                            // otherwise. This navigation counts as a declared property, so a table
                            // with a complex group is never dropped for being empty.
                            cx.EdmNavigationProperty = idEntry.EdmEntityType.AddUnidirectionalNavigation(
                                new EdmNavigationPropertyInfo
                                {
                                    ContainsTarget = false,
                                    Name = cx.FieldName,
                                    Target = complexEntityType,
                                    TargetMultiplicity = cx.IsCollection ? EdmMultiplicity.Many : EdmMultiplicity.ZeroOrOne
                                }
                            );
                            
                        }
                    }
                }

                var fixedFields = new JArray();

                // Fixed fields are processed first, so their properties come before the elastic
                // ones in the entity type.
                foreach (var field in idEntry.FixedProperties)
                {
                    FixedFieldDef fixedField = field.Value;

                    // An override applies only when the table has fixed overrides and one is
                    // registered under the field's raw FieldName; a PublicName set by an earlier
                    // rule does not change this lookup key.
                    if (overrideInfo?.FixedOverrides != null && overrideInfo.FixedOverrides.TryGetValue(field.Key, out FixedOverride fo))
                    {
                        if (fo.Skip)
                        {
                            // A skipped field gets neither an EDM property nor a JSON entry.
                            continue;
                        }

                        // The type is chosen in priority order: an enum that BuildEnum built, then
                        // an explicit PublicType, then the type implied by the stored field-type
                        // code. An EnumType whose enum was never built does not fail; it falls
                        // through to the next choice.
                        if (fo.EnumType != null && enumTypes.TryGetValue(fo.EnumType, out EdmEnumType et))
                        {
                            // Fixed-field enums are non-nullable, while the elastic ones further
                            // down are nullable.
                            fixedField.PublicType = new EdmEnumTypeReference(et, false);
                        }
                        else if (fo.PublicType != Microsoft.OData.Edm.EdmPrimitiveTypeKind.None)
                        {
                            fixedField.PublicType = EdmCoreModel.Instance.GetPrimitive(fo.PublicType, false);
                        }
                        else
                        {
                            // With neither an enum nor a public type, FieldTypeToEdmType decides;
                            // for example a stored type 6 yields a non-nullable Double, and an
                            // unmapped code yields no type, so the field is left out below.
                            fixedField.PublicType = FieldTypeToEdmTypeReference(fixedField.FieldType);
                        }
                        // CustomGetValue and CustomSetValue let readers and writers use the
                        // override's conversion, such as the 10000 scaling on Onhand, instead of
                        // the raw stored value.
                        fixedField.CustomGetValue = fo.GetValue;
                        fixedField.CustomSetValue = fo.SetValue;
                        // An empty or null PublicName in the override keeps the stored field name
                        // as the public name.
                        fixedField.PublicName = !string.IsNullOrEmpty(fo.PublicName) ? fo.PublicName : fixedField.FieldName;
                    }
                    else
                    {
                        // Without an override, type and name come straight from the stored
                        // definition, so a field named Onhand on a table with no rules would be
                        // exposed as its raw stored integer type, and one of an unmapped code not
                        // at all.
                        fixedField.PublicType = FieldTypeToEdmTypeReference(fixedField.FieldType);
                        fixedField.PublicName = fixedField.FieldName;
                    }

                    IEdmTypeReference publicType = fixedField.PublicType;
                    // Only fields that end up with a type reference get an EDM property and a JSON
                    // entry.
                    if (publicType != null)
                    {
                        // Add property to EdmEntityType (and to definition)
                        // Keeping the EDM property on the field definition lets later code go from
                        // a property in a request back to the field it came from.
                        fixedField.EdmStructuralProperty = entityType.AddStructuralProperty(fixedField.PublicName, publicType);

                        // Each JSON entry records the raw and public names, the field's offset,
                        // size and index, and the readable type name from FieldTypeToString, so
                        // the saved layout describes where and how the field is stored.
                        fixedFields.Add(new JObject { 
                            new JProperty( "Name", fixedField.FieldName ), 
                            new JProperty( "PublicName", fixedField.PublicName ), 
                            new JProperty( "Offset", fixedField.Offset ), 
                            new JProperty( "Size", fixedField.FieldSize ), 
                            new JProperty( "Type", FieldTypeToString(fixedField.FieldType) ), 
                            new JProperty( "Index", fixedField.Index )  
                        });
                    }
                }
                // An empty array is left out of the table's JSON instead of being written as [].
                if (fixedFields.Count > 0)
                {
                    tableDef.Add("FixedProperties", fixedFields);
                }

                var elasticFields = new JArray();
                // Elastic fields are handled in the order ElasticProperties enumerates them; their
                // EDM properties are all nullable.
                foreach (var elasticEntry in idEntry.ElasticProperties)
                {
                    var elasticField = elasticEntry.Value;
                    var fieldName = elasticField.FieldName;

                    // A name containing a control character below 32 or any character above 127 is
                    // skipped with no property and no JSON entry; a name such as Größe is dropped
                    // because ö is above 127, while character 127 itself passes.
                    if (fieldName.Any(c => c < 32 || c > 127))
                    {
                        continue;
                    }

                    // The override is looked up by the raw field name, as for fixed fields.
                    if (overrideInfo?.ElasticOverrides != null && overrideInfo.ElasticOverrides.TryGetValue(fieldName, out var eo))
                    {
                        if (eo.Skip)
                        {
                            continue;
                        }

                        // The enum is attached only if BuildCommonTypes built it; otherwise
                        // EnumType keeps its earlier value and PublicType decides the property
                        // type.
                        if (eo.EnumType != null && enumTypes.TryGetValue(eo.EnumType, out var et))
                        {
                            elasticField.EnumType = et;
                        }
                        // A matched override overwrites PublicType, IsCollection and the accessors
                        // even when it was created with only a collection type, so registering a
                        // name always changes the field: it takes on whatever values the
                        // ElasticOverride carries for everything it does not set.
                        elasticField.PublicType = eo.PublicType;
                        elasticField.IsCollection = eo.IsCollection;
                        // ComplexField only moves the field into a group when the override names
                        // one; an empty value leaves any ComplexField the definition already had.
                        if (!string.IsNullOrEmpty(eo.ComplexField))
                        {
                            elasticField.ComplexField = eo.ComplexField;
                        }
                        elasticField.SetGetSetValue(eo.GetValue, eo.SetValue);
                        elasticField.SetGetSetCollectionValue( eo.GetCollectionValue, eo.SetCollectionValue );
                        elasticField.SetGetSetCollection( eo.GetCollection, eo.SetCollection );
                        // As for fixed fields, an empty PublicName keeps the raw field name.
                        elasticField.PublicName = !string.IsNullOrEmpty(eo.PublicName) ? eo.PublicName : fieldName;
                    }
                    else
                    {
                        // Without an override the public name is the raw name, and PublicType,
                        // IsCollection and the accessors stay as the definition already had them.
                        elasticField.PublicName = fieldName;
                    }

                    // The JSON entry is written before the property is placed, so a field whose
                    // ComplexField names a group the table lacks still appears in the layout
                    // without an EDM property.
                    elasticFields.Add(new JObject { 
                        new JProperty("Index", elasticField.Index ), 
                        new JProperty("Name", fieldName ), 
                        new JProperty("PublicName", elasticField.PublicName ) 
                    });

                    // An attached enum wins over PublicType, and both kinds of reference are
                    // nullable; for example SO's FlagString becomes a nullable SalesOrderStatuses
                    // when that enum was built.
                    IEdmTypeReference propType = elasticField.EnumType != null ?
                            new EdmEnumTypeReference(elasticField.EnumType, true) :
                            new EdmPrimitiveTypeReference(EdmCoreModel.Instance.GetPrimitiveType(elasticField.PublicType), true);

                    // Fields not assigned to a group go on the table's own entity type.
                    if (string.IsNullOrEmpty(elasticField.ComplexField))
                    {
                        // Only the Collection value produces a collection property; None and
                        // MultilineString, as used for SO and AR Comments, both produce a single
                        // value.
                        if (elasticField.IsCollection == ElasticCollectionType.Collection)
                        {
                            // Wraps the element type, so a string field becomes
                            // Collection(Edm.String).
                            var collType = new EdmCollectionType(propType);
                            var collTypeRef = new EdmCollectionTypeReference(collType);
                            elasticField.EdmStructuralProperty = entityType.AddStructuralProperty( elasticField.PublicName, collTypeRef);
                        }
                        else
                        {
                            elasticField.EdmStructuralProperty = entityType.AddStructuralProperty(elasticField.PublicName, propType);
                        }
                    }
                    else
                    {
                        // A grouped field goes on the group's entity type, and IsCollection is not
                        // consulted in this branch, so each group row holds one value. If the
                        // table has no group of that name the field gets no EDM property at all.
                        if (idEntry.ComplexFields != null
                            && idEntry.ComplexFields.TryGetValue(elasticField.ComplexField, out var cd))
                        {
                            elasticField.EdmStructuralProperty = cd.EdmType.AddStructuralProperty( elasticField.PublicName, propType);
                        }
                    }
                }
                if (elasticFields.Count > 0)
                {
                    tableDef.Add("ElasticProperties", elasticFields);
                }

                // Calculated properties come only from override rules. Their types are nullable
                // primitives built from PublicType, and IsCollection turns them into collection
                // properties.
                if( idEntry.OverrideInfo?.CalculatedProperties != null )
                {
                    var calcFields = new JArray();
                    foreach( var calc in idEntry.OverrideInfo.CalculatedProperties.Values )
                    {
                        // Their JSON entries carry only a name and a type, with no index, offset
                        // or size.
                        calcFields.Add(new JObject { new JProperty( "Name", calc.PublicName), new JProperty( "Type", calc.PublicType) });

                        IEdmTypeReference propType = new EdmPrimitiveTypeReference(EdmCoreModel.Instance.GetPrimitiveType(calc.PublicType), true);
                        if( calc.IsCollection )
                        {
                            var collType = new EdmCollectionType(propType);
                            var collTypeRef = new EdmCollectionTypeReference(collType);
                            calc.EdmStructuralProperty = entityType.AddStructuralProperty( calc.PublicName, collTypeRef);
                        }
                        else
                        {
                            calc.EdmStructuralProperty = entityType.AddStructuralProperty(calc.PublicName, propType);
                        }
                    }
                }

                // Relations are only filtered, renamed and recorded here; BuildEntityRelations
                // adds their navigation properties once every entity type exists.
                var relationFields = new JArray();

                foreach (var rel in idEntry.RelationProperties)
                {
                    RelationDef relField = rel.Value;
                    var relationName = relField.RelationName;

                    // Relations without a name are skipped and get no public name and no JSON
                    // entry.
                    if (string.IsNullOrEmpty(relationName))
                    {
                        continue;
                    }

                    // The same printable-ASCII rule as for elastic field names applies to relation
                    // names.
                    if (relationName.Any(c => c < 32 || c > 127))
                    {
                        continue;
                    }

                    // The override key is the relation's RelationName, not the key it is stored
                    // under in RelationProperties.
                    if ( overrideInfo?.RelationOverrides != null && overrideInfo.RelationOverrides.TryGetValue(relationName, out var ro))
                    {
                        if (ro.Skip)
                        {
                            continue;
                        }

                        // IsCollection comes from the override and later decides whether
                        // BuildEntityRelations makes a top-level navigation many-valued.
                        relField.IsCollection = ro.IsCollection;
                        if (!string.IsNullOrEmpty(ro.TableDADName))
                        {
                            // TableDADName redirects the relation to another table: NAME's
                            // Customer override sets AR, so BuildEntityRelations looks for an AR
                            // table first.
                            relField.DADNameOfRelation = ro.TableDADName;
                        }
                        if (!string.IsNullOrEmpty(ro.ComplexField))
                        {
                            // A ComplexField moves the relation's navigation onto that group's
                            // entity type in BuildEntityRelations, as with SO's Inventory inside
                            // LineItems.
                            relField.ComplexField = ro.ComplexField;
                        }
                        // An empty PublicName in the override keeps RelationName as the public
                        // name.
                        relField.PublicName = !string.IsNullOrEmpty(ro.PublicName) ? ro.PublicName : relationName;
                    }
                    else
                    {
                        relField.PublicName = relationName;
                    }

                    // Name is the raw relation name and PublicName the exposed one; DadName is
                    // added below only when a target table name is known.
                    var relFieldDef = new JObject { new JProperty( "Index", relField.Index ), new JProperty( "Name", relationName ), new JProperty( "PublicName", relField.PublicName ) };

                    if (!string.IsNullOrEmpty(relField.DADNameOfRelation))
                    {
                        relFieldDef.Add("DadName", relField.DADNameOfRelation);
                    }
    
                    relationFields.Add(relFieldDef);
                }
                if (relationFields.Count > 0)
                {
                    tableDef.Add("RelationProperties", relationFields);
                }

                // hadKey records whether the primary key has been chosen; only the first
                // qualifying index field becomes the key.
                bool hadKey = false;

                Dictionary<string, IEdmProperty> alternateKeys = new Dictionary<string, IEdmProperty>();
                // Index fields are tried in the order IndexDefs enumerates them. The first whose
                // name matches an elastic field that received an EDM property becomes the key, and
                // later matches become alternate keys. Fixed fields never become keys, because
                // only ElasticProperties is searched.
                foreach (var index in idEntry.IndexDefs)
                {
                    string fieldName = index.Key;

                    // Check if ID is elastic key
                    ElasticFieldDef efd = idEntry.ElasticProperties.Values.FirstOrDefault( f => f.FieldName == fieldName );
                    if( efd?.EdmStructuralProperty != null )
                    {
                        if( !hadKey )
                        {
                            // For example, with index fields Number and then Specie both present
                            // as elastic properties, Number becomes the key.
                            entityType.AddKeys(new IEdmStructuralProperty[] { efd.EdmStructuralProperty });
                            hadKey = true;
                        }
                        else
                        {
                            // Continuing the example, Specie is recorded here as an alternate key
                            // part.
                            alternateKeys[fieldName] = efd.EdmStructuralProperty;
                        }
                    }
                }
                // A table with no declared properties at all is left out of the model, the JSON
                // layout and the lookup maps; navigation properties for complex groups count as
                // declared properties. A table with properties but no key field still passes this
                // check and is added without a key.
                if (entityType.DeclaredProperties.Any())
                {
                    pilotTables.Add(tableDef);

                    // Writes the table under its name, replacing any entry already there,
                    // including one the caller supplied.
                    entityTypes[tableName] = idEntry;

                    EntityToFileEntry[entityType] = idEntry;
                    // The entity type is added to the model only here, after all of its properties
                    // exist.
                    model.AddElement(entityType);

                    if (alternateKeys.Count > 0)
                    {
                        // All alternate index fields go into one dictionary and one call, so they
                        // are recorded together as a single alternate key whose parts are named by
                        // field name.
                        model.AddAlternateKeyAnnotation(entityType, alternateKeys);
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Second pass over every table in entityTypes: for each relation it finds the target table
        /// and adds a one-way navigation property, either on the table's own entity type or on one
        /// of its complex group types. It must run after BuildEntities, because targets need their
        /// EdmEntityType and relations need the PublicName set there.
        /// </summary>
        public ODataBuilder BuildEntityRelations()
        {
            foreach (var entity in entityTypes.Values)
            {
                EdmEntityType entityType = entity.EdmEntityType;
                foreach (var relDefEntry in entity.RelationProperties.Values)
                {
                    // RelationName, not PublicName, is used here to find the target table and to
                    // name navigations on group types.
                    var relationName = relDefEntry.RelationName;
                    // Relations that BuildEntities skipped have no PublicName and are skipped
                    // here too, as are those whose name contains any character below 30.
                    if (relDefEntry.PublicName != null && !relationName.Any(c => c < 30))
                    {
                        // A null DADNameOfRelation becomes an empty string, because TryGetValue
                        // throws ArgumentNullException on a null key.
                        var dadName = relDefEntry.DADNameOfRelation ?? "";

                        // The target is looked up by the redirected table name first and by the
                        // relation's own name second; with DADNameOfRelation AR, the AR table wins
                        // even if another table shares the relation's name. A relation matching
                        // neither gets no navigation.
                        if (entityTypes.TryGetValue(dadName, out var targetFE) || entityTypes.TryGetValue(relationName, out targetFE))
                        {
                            // TargetFileEntry is what BuildSets later uses to bind the navigation
                            // to the target's entity set.
                            relDefEntry.TargetFileEntry = targetFE;
                            if (string.IsNullOrEmpty(relDefEntry.ComplexField))
                            {
                                // A top-level relation becomes a navigation property named by
                                // PublicName. ContainsTarget false means the target rows live in
                                // their own entity set. Multiplicity is Many for collection
                                // relations, otherwise ZeroOrOne, so NAME's Customer yields a
                                // single optional AR entity.
                                relDefEntry.EdmNavigationProperty = entityType.AddUnidirectionalNavigation(new EdmNavigationPropertyInfo
                                {
                                    ContainsTarget = false,
                                    Name = relDefEntry.PublicName,
                                    Target = targetFE.EdmEntityType,
                                    TargetMultiplicity = relDefEntry.IsCollection ? EdmMultiplicity.Many : EdmMultiplicity.ZeroOrOne
                                });
                            }
                            else
                            {
                                // A group relation needs that group to exist on this table;
                                // otherwise no navigation is created.
                                if( entity.ComplexFields != null && entity.ComplexFields.TryGetValue( relDefEntry.ComplexField, out ComplexTypeDef ctd) )
                                {
                                    // On a group type the navigation is always zero-or-one and
                                    // named with the raw relation name, whatever IsCollection and
                                    // PublicName say; each SO LineItems row therefore gets one
                                    // optional EndUser pointing at NAME.
                                    relDefEntry.EdmNavigationProperty = ctd.EdmType.AddUnidirectionalNavigation(new EdmNavigationPropertyInfo
                                    {
                                        ContainsTarget = false,
                                        Name = relationName,
                                        Target = targetFE.EdmEntityType,
                                        TargetMultiplicity = EdmMultiplicity.ZeroOrOne
                                    });
                                }
                            }
                        }
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Exposes every table as an entity set in the default container and binds each top-level
        /// navigation to its target's set. It needs BuildDefaultContainer and BuildEntityRelations
        /// to have run first.
        /// </summary>
        public ODataBuilder BuildSets()
        {
            foreach (var entity in entityTypes.Values)
            {
                // Set names are the table name plus s: SO becomes SOs and INVENTORY becomes
                // INVENTORYs. Complex group types are not in entityTypes, so they get no set.
                entity.EntitySet = defaultContainer.AddEntitySet(
                            entity.Name + "s", entity.EdmEntityType);

                // Lets request code go from an EDM set back to the table's FileEntry.
                SetsToFileEntry[entity.EntitySet] = entity;
            }

            // A second loop is needed because every target set must exist before a navigation can
            // be bound to it; binding inside the first loop would miss sets created later in that
            // iteration.
            foreach (var entity in entityTypes.Values)
            {
                foreach (var relDefEntry in entity.RelationProperties.Values)
                {
                    // Group navigations are skipped because their declaring types have no entity
                    // set to bind from, and relations whose target was never found have no
                    // navigation to bind.
                    if (relDefEntry.EdmNavigationProperty != null && string.IsNullOrEmpty(relDefEntry.ComplexField) && relDefEntry.TargetFileEntry != null)
                    {
                        // Binding records which set holds the target entities, so a navigation
                        // such as NAME's Customer resolves to rows in the ARs set.
                        entity.EntitySet.AddNavigationTarget(relDefEntry.EdmNavigationProperty, relDefEntry.TargetFileEntry.EntitySet);
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Returns the same model the builder keeps adding to, so Build calls made after this still
        /// change what the caller holds.
        /// </summary>
        public IEdmModel GetModel()
        {
            return model;
        }

        /// <summary>
        /// Writes the collected table layouts as indented JSON, one object per table kept by
        /// BuildEntities, replacing any file already at filePath. Called before BuildEntities it
        /// writes an empty array.
        /// </summary>
        internal void SaveJson(string filePath)
        {
            // Both writers are disposed at the end of the block, which flushes the JSON into the
            // file.
            using (StreamWriter file = new StreamWriter(filePath))
            using (JsonTextWriter writer = new JsonTextWriter(file))
            {
                writer.Formatting = Newtonsoft.Json.Formatting.Indented;
                pilotTables.WriteTo(writer);
            }
        }

        /// <summary>
        /// Adds the generated rule sets for twenty-three tables. Each call touches only its own
        /// table key and gets or creates that table's entry, so the order among the calls does not
        /// change the result; they run after the hand-written entries, so they add to those.
        /// </summary>
        public void AddAutoOverrides()
        {
            AutoOverrides.AddOverrides_AR(overrides);
            AutoOverrides.AddOverrides_INVENTORY(overrides);
            AutoOverrides.AddOverrides_GJ(overrides);
            AutoOverrides.AddOverrides_SI(overrides);
            AutoOverrides.AddOverrides_PI(overrides);
            AutoOverrides.AddOverrides_PO(overrides);
            AutoOverrides.AddOverrides_SO(overrides);
            AutoOverrides.AddOverrides_PROCESS(overrides);
            AutoOverrides.AddOverrides_LOT(overrides);
            AutoOverrides.AddOverrides_CONTRACT(overrides);
            AutoOverrides.AddOverrides_SALES_CONTRACT(overrides);
            AutoOverrides.AddOverrides_LABEL(overrides);
            AutoOverrides.AddOverrides_CROP(overrides);
            AutoOverrides.AddOverrides_AP(overrides);
            AutoOverrides.AddOverrides_CD(overrides);
            AutoOverrides.AddOverrides_CR(overrides);
            AutoOverrides.AddOverrides_EE(overrides);
            AutoOverrides.AddOverrides_EMP(overrides);
            AutoOverrides.AddOverrides_GL(overrides);
            AutoOverrides.AddOverrides_LOCAL_SALES_TAX(overrides);
            AutoOverrides.AddOverrides_NAME(overrides);
            AutoOverrides.AddOverrides_PJ(overrides);
            AutoOverrides.AddOverrides_TJ(overrides);
        }

        /// <summary>
        /// Holds one static method per table, each listing that table's elastic fields and
        /// relations by name. Every elastic entry uses ElasticCollectionType.None and every
        /// relation entry an empty RelationOverride, so the entries mainly mark names as
        /// overridden: in BuildEntities that sets the field's type, collection kind and accessors
        /// from the override, and keeps the raw name as the public name.
        /// </summary>
        internal class AutoOverrides
        {
            /// <summary>
            /// AR already has hand-written rules from the constructor, so these additions join them
            /// on the same object. The GeneralJournalEntry module is only used if no AR entry
            /// exists.
            /// </summary>
            public static void AddOverrides_AR( Dictionary<string, TableOverrideInfo> overrides )
            {
                // TryGetValue followed by insertion is the get-or-create pattern every method in
                // this class repeats for its own table key.
                if( !overrides.TryGetValue( "AR", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "AR" ] = ovi;
                }
                // Each name has to equal a field's raw FieldName for BuildEntities to match it; a
                // name with no matching field has no effect on the model.
                ovi.AddPropertyOverride( "CreditLimit", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ResalePermit", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SalesTaxRate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipVia", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Newterms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Discount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sort1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sort3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sort4", new ElasticOverride(ElasticCollectionType.None) );
                // VarVar0 through VarVar9 are registered one by one; each stays a separate scalar
                // property because None never produces a collection.
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Region", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Authorization", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OurVendorNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OpenedDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SalesAccountMask", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "InventoryMask", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Ranch", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TraitAgreementNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TraitProvider", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PricingZone", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UpsZone", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentTime", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentCallbackDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TraitAgreementDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Trait", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ContractPricePls", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentsCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentsActionDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditImportant", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditReceivedDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditReceivedBy", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditReviewedDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditReviewedBy", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditExpiredDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditRenewDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditDocument", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditStatus", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditComments", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FlagString", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LabelName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LabelPhoto", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UserName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Password", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Question", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditCardToken", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditCard4Digits", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditCardType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CreditCardName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DocumentToPrint", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DocumentDelivery", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PoundsPerKilogram", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WishListQty", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WishListDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentsPercentComplete", new ElasticOverride(ElasticCollectionType.None) );
                // Relation entries start here. BuildEntities checks relation names against
                // RelationOverrides and field names against ElasticOverrides, so relations and
                // fields are looked up separately.
                ovi.AddPropertyOverride( "Name", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Salesman", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ObsPcTax", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Location", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ObsPcAr", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CartItem", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CartLot", new RelationOverride() { } );
                // With no TableDADName, EndUser's target is whatever DADNameOfRelation the
                // FileEntry already carries, or else a table named EndUser.
                ovi.AddPropertyOverride( "EndUser", new RelationOverride() { } );
            }

            /// <summary>
            /// INVENTORY keeps the constructor's Onhand rule, which converts the stored integer
            /// with a 10000 scale, alongside these additions.
            /// </summary>
            public static void AddOverrides_INVENTORY( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "INVENTORY", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "INVENTORY" ] = ovi;
                }
                ovi.AddPropertyOverride( "Number", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Specie", new ElasticOverride(ElasticCollectionType.None) );
                // The hand-written divide-by-10000 getter is defined for LOT's UnitCost, not
                // INVENTORY's; this entry only registers the name.
                ovi.AddPropertyOverride( "UnitCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SeedCount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PvpNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PercentageMarkdown", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PurelivePrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BotanicalName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UnitsPerAcre", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Photo", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HowPurchased", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommissionTax", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "InsuranceValue", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DiscountType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DiscountPercent", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DiscountAmount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Category", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Ordinal", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MaturityDays", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CatalogNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HowSold", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Region", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProductionCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ExperimentalCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PackageCapacity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "RoyaltyRate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UnitsPerBushel", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ParentalOrigin", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FlagString", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MinimumQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PlannedYear", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PlannedQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CarryinQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SalesBudgetSpringQty", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CostFix", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CostFixDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PlannedYearPerSalesman", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PlannedYearSector", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PlannedYearQuantities", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ImportTariffNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ExportTariffNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Pedigree", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StandardCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StandardCostStatus", new ElasticOverride(ElasticCollectionType.None) );
                // Location is an elastic field on INVENTORY, whereas LOT and AR register Location
                // as a relation.
                ovi.AddPropertyOverride( "Location", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SalesBudgetFallQty", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TechnologyNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TraitProvider", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Trait", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TraitProviderAgreement", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TraitZoneCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TreatList", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TreatPbl", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TreatExp", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatList", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatPbl", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatExp", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UpcNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HeightRange", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BloomSeason", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Color", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sun", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Moisture", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StringUom", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Family", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AudibleComments", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AllocatedYear", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AllocatedQuantity", new ElasticOverride(ElasticCollectionType.None) );
                // The same ten numbered VarVar names recur in most tables; each table's entries
                // apply only to that table's fields.
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides follow. The numbered Pc and Job families, such as Pc2 to Pc4
                // and CommissionTaxPc2 to CommissionTaxPc4, are separate relations, each resolved
                // in BuildEntityRelations by DADNameOfRelation or by its own name.
                ovi.AddPropertyOverride( "Pc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Pc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Pc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Job", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CommissionTaxGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CommissionTaxPc", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CommissionTaxPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CommissionTaxPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CommissionTaxPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CommissionTaxJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DiscountGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DiscountPc", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DiscountPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DiscountPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DiscountPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DiscountJob", new RelationOverride() { } );
                // MasterVariety, AliasVariety, MaleVariety and FemaleVariety each become their own
                // navigation when a target table resolves for them.
                ovi.AddPropertyOverride( "MasterVariety", new RelationOverride() { } );
                ovi.AddPropertyOverride( "AliasVariety", new RelationOverride() { } );
                ovi.AddPropertyOverride( "MaleVariety", new RelationOverride() { } );
                ovi.AddPropertyOverride( "FemaleVariety", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Bags", new RelationOverride() { } );
                ovi.AddPropertyOverride( "PlannedYearSalesman", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeePblGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeePblPc1", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeePblPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeePblPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeePblPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeePblJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeeExpGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeeExpPc1", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeeExpPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeeExpPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeeExpPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TechFeeExpJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentPblGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentPblPc1", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentPblPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentPblPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentPblPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentPblJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentExpGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentExpPc1", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentExpPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentExpPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentExpPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TreatmentExpJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatPblGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatPblPc1", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatPblPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatPblPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatPblPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatPblJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatExpGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatExpPc1", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatExpPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatExpPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatExpPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CoatExpJob", new RelationOverride() { } );
                // MaleLot and FemaleLot, like the variety relations above, yield one navigation
                // each when their target resolves.
                ovi.AddPropertyOverride( "MaleLot", new RelationOverride() { } );
                ovi.AddPropertyOverride( "FemaleLot", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Vendor", new RelationOverride() { } );
                ovi.AddPropertyOverride( "WebCategory", new RelationOverride() { } );

            }

            /// <summary>
            /// GJ has no hand-written entry, so the first call creates one with
            /// GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_GJ( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "GJ", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "GJ" ] = ovi;
                }
                // GJ registers only Number, ReverseDate, Journal and the ten VarVar fields, and no
                // relation overrides, so its relations take the default path in BuildEntities and
                // keep their own names and collection settings.
                ovi.AddPropertyOverride( "Number", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ReverseDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Journal", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
            }

            /// <summary>
            /// SI has no hand-written entry, so this call creates it with GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_SI( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "SI", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "SI" ] = ovi;
                }
                ovi.AddPropertyOverride( "Invoice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PriceCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TaxTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TotalTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CashPaidTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Newterms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Discount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LineDepartment", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PaidBy", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ByNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CashTendered", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ChangeDue", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Acres", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Fob", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DiscountTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ContainerNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TrackingNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PalletTagNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShippingPoint", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WhereAllocated", new ElasticOverride(ElasticCollectionType.None) );
                // VarVar0 to VarVar8 are listed and VarVar9 is not, so an SI field named VarVar9
                // would take the default path in BuildEntities and keep its own PublicType.
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CardAuthorizationNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CardTransactionNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CardMaskedNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CardName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CardAddress", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CardZip", new ElasticOverride(ElasticCollectionType.None) );
                // Dummy8 and Dummy9 are registered like any other field and are exposed under
                // those names if the table has them.
                ovi.AddPropertyOverride( "Dummy8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Dummy9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HowPaid", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ReferenceNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LetterOfCreditNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VesselNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Markings", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SalesBasis", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DescriptionCovering", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ExportPackaging", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PointOfOrigin", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CustomerNameBlock", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CompanyNameBlock", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ExportTerms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ExportAgent", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ExportFob", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FobPrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VatRate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VatTax", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Ranch", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lot", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PlantingDirection", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarietyDirection", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PlantingNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Commodity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommodityGroup", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ClientUse", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PlantDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BedWidth", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Services", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Combos", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Beds", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "NonComboAcres", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ComboAcres1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ComboAcres2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ComboAcres3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "QuantityDelivered", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "QuantityReturned", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "EquipmentCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TotalEquipmentCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Spacing", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TotalSeeds", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CropType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VatTaxable", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VatTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ItemLineContainerNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ItemLineSealNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BookingNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShippingComments", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Quality", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SalesTaxDistrictCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PlantingLocation", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Trait", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TraitPblTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TraitExpTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TreatPblTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TreatExpTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatPblTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatExpTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "GroupId", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CheckNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StationId", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BrandName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HandlingUnitQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HandlingUnitType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Pdf", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Channel", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Program", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for SI start here; none carries a TableDADName, so each
                // target comes from the FileEntry's DADNameOfRelation or from the relation name.
                ovi.AddPropertyOverride( "Salesman", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ShipTo", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ToOtherSi", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Cashier", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DefaultPc", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Broker", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Po", new RelationOverride() { } );
                ovi.AddPropertyOverride( "EndUser", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Process", new RelationOverride() { } );
                // Memorize appears in the relation lists of SI, PI, PO, SO, PROCESS, CD and CR;
                // each table's Memorize resolves its own target independently.
                ovi.AddPropertyOverride( "Memorize", new RelationOverride() { } );

            }

            /// <summary>
            /// PI has no hand-written entry, so this call creates it with GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_PI( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "PI", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "PI" ] = ovi;
                }
                ovi.AddPropertyOverride( "FreightTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TotalTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OrderedBy", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Invoice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Newterms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Priority", new ElasticOverride(ElasticCollectionType.None) );
                // The full VarVar0 to VarVar9 run is registered for PI.
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WhereAllocated", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LineTaxRate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TaxTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StandardCostVarianceTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StandardCostInventoryTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PaymentAuthorizedBy", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for PI start here and keep the relations single-valued or
                // multi-valued according to the override's default IsCollection.
                ovi.AddPropertyOverride( "Tj", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ToOtherPi", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ShipTo", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Salesman", new RelationOverride() { } );
                ovi.AddPropertyOverride( "LineSi", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Memorize", new RelationOverride() { } );
            }

            /// <summary>
            /// PO has no hand-written entry, so this call creates it with GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_PO( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "PO", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "PO" ] = ovi;
                }
                ovi.AddPropertyOverride( "OrderNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Frequency", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "NumberOfCycles", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OrderedBy", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Newterms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipVia", new ElasticOverride(ElasticCollectionType.None) );
                // The full VarVar0 to VarVar9 run is registered for PO.
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipPriority", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VendorSo", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BrokerContract", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Fob", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ItemShipDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CycleCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProductionYear", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProductionField", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WhereAllocated", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Treatment", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProductionQuality", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Coat", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OriginalQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MemberFlag", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SharePct", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Zone", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PhytoRequired", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CertificationRequired", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StockseedQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FieldHistory", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "QualityRequired", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleaningFacility", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LegalFieldDescription", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "County", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SeedstockLot", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Enhancements", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Protein", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MoistureRange", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Oil", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SplitsMax", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ForeignMatterMax", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ColoredSeedMax", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "GmoMax", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CertificationType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ScreeningsPrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StockseedUom", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StockseedPrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StockseedType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "QualityComments", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ScreenSize", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipToPoNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PayFromTerms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ContractType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PrbaMember", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LineCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FlagString", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ContractSignedDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipPriorityDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipPriorityReceived", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Pdf", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PreviousContractPrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CcaBushels", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ExpectedYieldBushels", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ElectedPmtDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ElectedPmtPc1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ElectedPmtPc2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ElectedPmtPr1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ElectedPmtPr2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CustBillDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CustBillQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CustBillDescription", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CustBillPrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CustBillExtended", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CustBillBilled", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for PO start here; Name, ShipTo, Broker and Salesman also
                // appear on other tables, but each table's list only affects its own relations.
                ovi.AddPropertyOverride( "Name", new RelationOverride() { } );
                ovi.AddPropertyOverride( "LinePc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "LinePc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "LinePc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "LineJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "TotalGlJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ShipTo", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Broker", new RelationOverride() { } );
                ovi.AddPropertyOverride( "MultiContract", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Fieldman", new RelationOverride() { } );
                ovi.AddPropertyOverride( "StockseedLot", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Salesman", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Cleaner", new RelationOverride() { } );
                // Crop and Customer relations resolve like the others: by DADNameOfRelation first,
                // then by the relation name.
                ovi.AddPropertyOverride( "Crop", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Customer", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Memorize", new RelationOverride() { } );

            }

            /// <summary>
            /// SO keeps the constructor's rules, which already define the LineItems group and place
            /// line fields and relations in it, alongside these additions.
            /// </summary>
            public static void AddOverrides_SO( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "SO", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "SO" ] = ovi;
                }
                ovi.AddPropertyOverride( "OrderNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipVia", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ImportPermit", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Fob", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PlantingLocation", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Photo", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Terms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Label", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CompanyOfLabel", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ForRanch", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ForBlock", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ForLot", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ContainerNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SealNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BillOfLadingNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShippingPoint", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FreightPaidBy", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Acres", new ElasticOverride(ElasticCollectionType.None) );
                // The full VarVar0 to VarVar9 run is registered for SO.
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PalletTag", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "QuoteExpirationDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WhereAllocated", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SalesYear", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CustomerItemNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Type", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BrandName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VatRate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VatAmount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VatYn", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BeltSize", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "QuantityProrated", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Pdf", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Trait", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TraitCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TreatCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HandlingUnitQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HandlingUnitType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VesselVoyage", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Channel", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Program", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PalletNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FlagString", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LinePackingInstructions", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LineComments", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LineBrand", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PriceCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "QuotePhone", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PaidAmount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AmountDue", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TrackingNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UserIdStamp", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for SO start here; those without a ComplexField become
                // navigations on SO itself rather than on the line-item group.
                ovi.AddPropertyOverride( "Name", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ShipTo", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Salesman", new RelationOverride() { } );
                ovi.AddPropertyOverride( "LinePc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "LinePc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "LinePc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "LineJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Broker", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Shipper", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CustomerContract", new RelationOverride() { } );
                ovi.AddPropertyOverride( "FreightBilledTo", new RelationOverride() { } );
                ovi.AddPropertyOverride( "EndUser", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Memorize", new RelationOverride() { } );
                // Cr is a separate relation from the CR table name; its target is found by
                // DADNameOfRelation or by the name Cr.
                ovi.AddPropertyOverride( "Cr", new RelationOverride() { } );

            }

            /// <summary>
            /// PROCESS has no hand-written entry, so this call creates it with GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_PROCESS( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "PROCESS", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "PROCESS" ] = ovi;
                }
                ovi.AddPropertyOverride( "Number", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Description", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ToPls", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PercentCompleted", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DumpSize", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Region", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ToGrossWeight", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ToTareWeight", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ToWeightTicket", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProcessingPlant", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ToDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ToBoxes", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Weeds", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AdvancePrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleaningCharge", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleaningDescription", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleaningWeight", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Dockage", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Moisture", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OilseedStockseed", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WhichBin", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "IndirtPounds", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Discard", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Screenings", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleaningRate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipToState", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WastedPackages", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LabelFormat", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Purity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Germ", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BeltSize", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Treatment", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CullPrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PackingInstructions", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SampleQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TaggingInstructions", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Palletized", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DensityGrading", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sizing", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BushelWeight", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BlendAcres", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PercentColumnLocked", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProcessString", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleanedAcres", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleanedHours", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProcessInitials", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProductInitials", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SampleWeights", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "QuantityOut", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "QuantityBack", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Quality", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SignoffInitials", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HandPacked", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Fumigation", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DowntimeHours", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DowntimeReason", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BagType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BagSize", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BaggingLineNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sector", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SpecialRun", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipVia", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatingCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Finish", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Priming", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TestsRequired", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleaningUnitOfMeasure", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleaningRateUm", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FromComments", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ToComments", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Billed", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FlagString", new ElasticOverride(ElasticCollectionType.None) );
                // The From and To, Dr and Cr relation families list Pc2 to Pc4 and Job per side,
                // except FromDr, which starts at Pc3; a FromDrPc2 relation would take the default
                // path.
                ovi.AddPropertyOverride( "FromDrPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "FromDrPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "FromDrJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "FromCrPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "FromCrPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "FromCrPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "FromCrJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ToDrPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ToDrPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ToDrPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ToDrJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ToCrPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ToCrPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ToCrPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ToCrJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "WhoMade", new RelationOverride() { } );
                // Gj, So and the other single-table names here are relation names;
                // BuildEntityRelations tries them as table names only after DADNameOfRelation.
                ovi.AddPropertyOverride( "Gj", new RelationOverride() { } );
                ovi.AddPropertyOverride( "BlendInventory", new RelationOverride() { } );
                ovi.AddPropertyOverride( "BlendLot", new RelationOverride() { } );
                ovi.AddPropertyOverride( "BillOfMaterials", new RelationOverride() { } );
                ovi.AddPropertyOverride( "So", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ShipTo", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CleanGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CleanPc1", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CleanPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CleanPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CleanPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CleanJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Memorize", new RelationOverride() { } );

            }

            /// <summary>
            /// LOT keeps the constructor's rules, which scale OnHand, GerminationPercentage and
            /// UnitCost and map the fixed UnitOfMeasure field to the enum, alongside these
            /// additions.
            /// </summary>
            public static void AddOverrides_LOT( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "LOT", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "LOT" ] = ovi;
                }
                ovi.AddPropertyOverride( "Number", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HowPackaged", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Aisle", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Shelf", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Bin", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SourceLotNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UnitCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AcquisitionPrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Contract", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FreightIn", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Milling", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DirectProduction", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProductionOverhead", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AdjustmentsDescription", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LocationString", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Status", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "GerminationSampleNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "GerminationBinNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Treatment", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatingCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OtherUnitOfMeasure", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatingTypeSize", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MillLot", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "RawSize", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "QuantityBreak", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WeedProhibited", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PercentageMarkdown", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PurelivePrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OriginDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AbnormalPercentage", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DiscolorPercentage", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OffTypesPercentage", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MosaicTestingIndex", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Quality", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Warehouse", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UnitsPerAcre", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UnitsPerBushel", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CostUom", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BeltSize", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Pls", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TreatmentCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Brand", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CostFix", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CostFixDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ColdGerm", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "InsuranceValue", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Phyto", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TestQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Growout", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Electrophoresis", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Pathogen", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ExpiredDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Moisture", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TreatmentDate", new ElasticOverride(ElasticCollectionType.None) );
                // The full VarVar0 to VarVar9 run is registered for LOT.
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CertificationNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HotGerm", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Parents", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ParentalOrigin", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Photo", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AudibleComments", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StressGerm", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FlagString", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Blackleg", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sclerotina", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ErucicAcid", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HerbicideTolerance", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AdventitiousPresence", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "GenePurity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Ascochyta", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BetaGlucan", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MinimumQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "RoyaltiesCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TestsCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HandlingCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PackagingCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TreatmentCost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MarketCostAdjustment", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Protein", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Oil", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Residue", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ResiduePpm", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ThisGermLine", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ThisPurityLine", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DormantGerm", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MoistureDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BreederGeneration", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FumigationDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FumigationMethod", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FumigationNextDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FirstCount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Priming", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BlackRot", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Pseudomonas", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Ecoli", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Salmonella", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UtGerm", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "GmoPercent", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BagWeight", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StringUom", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SeedCount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Endophytes", new ElasticOverride(ElasticCollectionType.None) );
                // Location here is a relation, whereas on INVENTORY the same name is an elastic
                // field.
                ovi.AddPropertyOverride( "Location", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Inventory", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Source", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Gl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Pc", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Pc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Pc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Pc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Job", new RelationOverride() { } );
                // FromLot, MasterLot and the parent-lot relations each yield their own navigation
                // when a target table resolves.
                ovi.AddPropertyOverride( "FromLot", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Owner", new RelationOverride() { } );
                ovi.AddPropertyOverride( "MasterLot", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Grower", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Coater", new RelationOverride() { } );
                ovi.AddPropertyOverride( "GrowerContract", new RelationOverride() { } );
                ovi.AddPropertyOverride( "MaleParentLot", new RelationOverride() { } );
                ovi.AddPropertyOverride( "FemaleParentLot", new RelationOverride() { } );
                ovi.AddPropertyOverride( "BrandedMother", new RelationOverride() { } );
                ovi.AddPropertyOverride( "BrandedChild", new RelationOverride() { } );

            }

            /// <summary>
            /// CONTRACT has no hand-written entry, so this call creates it with
            /// GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_CONTRACT( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "CONTRACT", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "CONTRACT" ] = ovi;
                }
                ovi.AddPropertyOverride( "Number", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Comments", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Certified", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PercentOtherRyegrass", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Purity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OtherCrop", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Inert", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Weed", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Germ", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Endophyte", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Restrictions", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Packaging", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Terms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SharePct", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MemberFlag", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleanPct", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Location", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "County", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FieldId", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipVia", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Fob", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CleaningFacility", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HaulingZone", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SeedstockPrice", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "GrowerAccountingNotes", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProductionLotText", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Season", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "YearsExtended", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PayFromTerms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ContractType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PrbaMember", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Origin", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Country", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AdditionalTestsRequired", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Variety", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Grower", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Po", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CustomerContract", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Fieldman", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Crop", new RelationOverride() { } );
                // Packaging is registered as an elastic field above and as a relation here;
                // BuildEntities looks fields up in ElasticOverrides and relations in
                // RelationOverrides, so each kind is matched separately.
                ovi.AddPropertyOverride( "Packaging", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Cleaner", new RelationOverride() { } );

            }

            /// <summary>
            /// SALES_CONTRACT has no hand-written entry, so this call creates it with
            /// GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_SALES_CONTRACT( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "SALES_CONTRACT", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "SALES_CONTRACT" ] = ovi;
                }
                ovi.AddPropertyOverride( "Number", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Certified", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Quality", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Purity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OtherCrop", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Inert", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Weed", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Germ", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Endophyte", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Restrictions", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Packaging", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Price", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Cost", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Terms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FirstYear", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Region", new ElasticOverride(ElasticCollectionType.None) );
                // UnitOfMeasure here is a plain elastic override; the enum conversion is defined
                // only for LOT's fixed UnitOfMeasure field.
                ovi.AddPropertyOverride( "UnitOfMeasure", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BrandVnsVariety", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BrandName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PercentOtherRyegrass", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CoatedQuantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PercentCoating", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for SALES_CONTRACT start here.
                ovi.AddPropertyOverride( "Variety", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Customer", new RelationOverride() { } );
                ovi.AddPropertyOverride( "So", new RelationOverride() { } );
                ovi.AddPropertyOverride( "GrowerContract", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Salesman", new RelationOverride() { } );
            }

            /// <summary>
            /// LABEL has no hand-written entry, so this call creates it with GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_LABEL( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "LABEL", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "LABEL" ] = ovi;
                }
                ovi.AddPropertyOverride( "Id", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Format", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Description", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CompanyName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AveryNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DocNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DocType", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FromInventory", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LabelWidth", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LabelHeight", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TopMargin", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LeftMargin", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "HorzSpace", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VertSpace", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LabelsAcross", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LabelsDown", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DataAngle", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DataFontName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DataColor", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FreeformText", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FreeformIncrement", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FreeformAccum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PrinterName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PageWidth", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PageLength", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ItemQuantity", new ElasticOverride(ElasticCollectionType.None) );
                // The Lbl entries are registered in no numeric order. BuildEntities walks the
                // table's own fields and looks each one up by name, so the order of these calls
                // does not change the model.
                ovi.AddPropertyOverride( "Lbl55", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl92", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl90", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl91", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl88", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl93", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl94", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl95", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl96", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl56", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl57", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl53", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl58", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl59", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl60", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl61", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl62", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl77", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl63", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl64", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl65", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl66", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl67", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl68", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl69", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl70", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl71", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl89", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl97", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl98", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl99", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl78", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Lbl75", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Copies", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Landscape", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for LABEL start here.
                ovi.AddPropertyOverride( "Inventory", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Lot", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Customer", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Document", new RelationOverride() { } );

            }

            /// <summary>
            /// CROP has no hand-written entry, so this call creates it with GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_CROP( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "CROP", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "CROP" ] = ovi;
                }
                ovi.AddPropertyOverride( "Number", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Block", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Northwest", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "North", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Northeast", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "South", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Southwest", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "West", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Comments", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SiteId", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Location", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Treatment", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ApplicationDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Application", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Rate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Acres", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FieldId", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Quality", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Season", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "YieldPerAcre", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "NoteDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CropNote", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SeedstockQuality", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CropNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CropYear", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for CROP start here; Fieldman and NoteFieldman are distinct
                // relations and each gets its own navigation.
                ovi.AddPropertyOverride( "Grower", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Land", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Variety", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ProductionContract", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Fieldman", new RelationOverride() { } );
                ovi.AddPropertyOverride( "NoteFieldman", new RelationOverride() { } );


            }

            /// <summary>
            /// AP has no hand-written entry, so this call creates it; NAME's Vendor relation is
            /// redirected to this table by the constructor.
            /// </summary>
            public static void AddOverrides_AP( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "AP", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "AP" ] = ovi;
                }
                // The leading underscore is part of the key and has to match the field's FieldName
                // exactly.
                ovi.AddPropertyOverride( "_1099Num", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OurCustomerIdNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Newterms", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Type", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sort1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sort2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sort3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Sort4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ShipVia", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Priority", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "OpenedDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DeferDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AssignChecksTo", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Region", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentsDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentsImportant", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Fob", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FlagString", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Pdf", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BankRoutingNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BankAccountNumber", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for AP start here.
                ovi.AddPropertyOverride( "Name", new RelationOverride() { } );
                ovi.AddPropertyOverride( "RemitTo", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ShipTo", new RelationOverride() { } );
                ovi.AddPropertyOverride( "PcExpense", new RelationOverride() { } );
                ovi.AddPropertyOverride( "ApPc", new RelationOverride() { } );
                ovi.AddPropertyOverride( "CcGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Image", new RelationOverride() { } );


            }

            /// <summary>
            /// CD has no hand-written entry, so this call creates it with GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_CD( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "CD", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "CD" ] = ovi;
                }
                ovi.AddPropertyOverride( "CheckNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Quantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DiscountTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CheckTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Memo", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "RecurringInterval", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "IssueDay", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LastIssuedDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WhichCashGl", new ElasticOverride(ElasticCollectionType.None) );
                // Inv and InvAux are separate relations, each resolved on its own.
                ovi.AddPropertyOverride( "Inv", new RelationOverride() { } );
                ovi.AddPropertyOverride( "InvAux", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Memorize", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Image", new RelationOverride() { } );

            }

            /// <summary>
            /// CR has no hand-written entry, so this call creates it with GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_CR( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "CR", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "CR" ] = ovi;
                }
                ovi.AddPropertyOverride( "Number", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Quantity", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ReceiptTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CheckNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for CR start here.
                ovi.AddPropertyOverride( "Tj", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Inv", new RelationOverride() { } );
                ovi.AddPropertyOverride( "InvAux", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Memorize", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DefaultPc", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Image", new RelationOverride() { } );

            }

            /// <summary>
            /// EE has the shortest list: two elastic fields and one relation.
            /// </summary>
            public static void AddOverrides_EE( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "EE", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "EE" ] = ovi;
                }
                ovi.AddPropertyOverride( "UserId", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FileName", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Source", new RelationOverride() { } );
            }

            /// <summary>
            /// EMP has no hand-written entry, so this call creates it; NAME's Employee relation is
            /// redirected to this table by the constructor.
            /// </summary>
            public static void AddOverrides_EMP( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "EMP", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "EMP" ] = ovi;
                }
                ovi.AddPropertyOverride( "Ssno", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "EmergencyPhone", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DriversLicense", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "JobDescription", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Department", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AccruedVacationHours", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AccruedSickHours", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Period", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "State", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TaxAdjustmentFederal", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TaxAdjustmentState", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TaxAdjustmentLocal", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AmnestyNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WorkersCompCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DeductionCutoff", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PayLocality", new ElasticOverride(ElasticCollectionType.None) );
                // The full VarVar0 to VarVar9 run is registered for EMP.
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "TaxTableOverride", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Photo", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "EpaNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "I9Title", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "I9IssuedBy", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "I9DocNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DriversLicenseExpires", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ProofOfAutoInsurance", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "AutoInsuranceExpires", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "NextVacation", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VacationDays", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "EducationCertification", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Degree", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CertificateExpires", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ReturnEquipmentDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DeductionW2Code", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WageCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WageDescription", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WageWorkComp", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WageRate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WageTaxCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DdYn", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DdBankRouting", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DdBankAccount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DdAmount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DdPercent", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DdCs", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentsDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CommentsImportant", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "YtdW2DedCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "YtdW2DedAmount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Burden", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "JobCharge", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ComputeCompanyPaidHealth", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "YeVacDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "YeVacHours", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "YeSickDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "YeSickHours", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WageUnits", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PaidInCashYn", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "W42CCheckboxYn", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for EMP start here.
                ovi.AddPropertyOverride( "Name", new RelationOverride() { } );
                ovi.AddPropertyOverride( "PayrollTaxPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "PayrollTaxPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "PayrollTaxPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DeductionDrPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DeductionDrPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DeductionDrPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DeductionCrPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DeductionCrPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DeductionCrPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "PayrollTaxJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DeductionDrJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "DeductionCrJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "YtdMiscPc", new RelationOverride() { } );
                ovi.AddPropertyOverride( "YtdMiscPc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "YtdMiscPc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "YtdMiscPc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "YtdMiscJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "WageCodeGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "WageCodePc", new RelationOverride() { } );
                ovi.AddPropertyOverride( "WageCodePc2", new RelationOverride() { } );
                ovi.AddPropertyOverride( "WageCodePc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "WageCodePc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "WageCodeJob", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Image", new RelationOverride() { } );
            }

            /// <summary>
            /// GL has no hand-written entry, so this call creates it with GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_GL( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "GL", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "GL" ] = ovi;
                }
                ovi.AddPropertyOverride( "AccountNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BudgetStartDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BudgetEndDate", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "BudgetPc", new ElasticOverride(ElasticCollectionType.None) );
                // Spare4 to Spare9 are registered one by one and become properties under those
                // names when present.
                ovi.AddPropertyOverride( "Spare4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Spare5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Spare6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Spare7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Spare8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Spare9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Percent", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Units", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "UnitsLabel", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for GL start here; NextRecord's target is found like any
                // other relation.
                ovi.AddPropertyOverride( "NextRecord", new RelationOverride() { } );
                ovi.AddPropertyOverride( "BranchGl", new RelationOverride() { } );
                ovi.AddPropertyOverride( "OldBudgetPc", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Budget", new RelationOverride() { } );

            }

            /// <summary>
            /// LOCAL_SALES_TAX has no hand-written entry; it registers ten elastic fields and two
            /// relations.
            /// </summary>
            public static void AddOverrides_LOCAL_SALES_TAX( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "LOCAL_SALES_TAX", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "LOCAL_SALES_TAX" ] = ovi;
                }
                ovi.AddPropertyOverride( "ZipCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "City", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "County", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PostalCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CityAdministrationCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CountyAdministrationCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CountyCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StartingPlus4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "EndingPlus4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "DistrictCode", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for LOCAL_SALES_TAX start here.
                ovi.AddPropertyOverride( "StateSalesTax", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Gl", new RelationOverride() { } );
            }

            /// <summary>
            /// NAME keeps the constructor's rules, which skip ObsPassword and ObsQuestion, group
            /// the telephone fields into Phones and redirect Customer, Vendor and Employee,
            /// alongside these additions.
            /// </summary>
            public static void AddOverrides_NAME( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "NAME", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "NAME" ] = ovi;
                }
                ovi.AddPropertyOverride( "IdNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "City", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "State", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Country", new ElasticOverride(ElasticCollectionType.None) );
                // VarVar3 is not in this list, so only the other nine VarVar fields are registered
                // for NAME.
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Internet", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "County", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Map", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SignatureFile", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ObsPassword", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "ObsQuestion", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "GeoCode", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for NAME start here.
                ovi.AddPropertyOverride( "Customer", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Vendor", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Employee", new RelationOverride() { } );

            }

            /// <summary>
            /// PJ has no hand-written entry, so this call creates it with GeneralJournalEntry.
            /// </summary>
            public static void AddOverrides_PJ( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "PJ", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "PJ" ] = ovi;
                }
                ovi.AddPropertyOverride( "CheckNumber", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PrepaidAmount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PrepaidDescription", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "NontaxedAmount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "NontaxedDescription", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Salary", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MiscAmount", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MiscDescription", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "GrossPayTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FicaEmployeeTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FicaEmployerTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SdiEmployeeTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FedItTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "StateItTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "LocalItTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "FuiTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SuiEmployeeTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "NetPayTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Department", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Job", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "State", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Period", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "CheckDescription", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PretaxDeductionTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MedicareEmployeeTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MedicareEmployerTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PretaxDedCounter", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SuiEmployerTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WagesComp", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MiscWagesCounter", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "SdiEmployerTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "EicTransNum", new ElasticOverride(ElasticCollectionType.None) );
                // The full VarVar0 to VarVar9 run is registered for PJ.
                ovi.AddPropertyOverride( "VarVar0", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar1", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar2", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar3", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar4", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar5", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar6", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar7", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar8", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "VarVar9", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Memo", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "WagesCode", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Oth1EmployeeTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Oth1EmployerTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Oth2EmployeeTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Oth2EmployerTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PretaxW2Code", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "EmployerOnlyW2Code", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "MiscDeductionW2Code", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PflEmployeeTransNum", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "PflEmployerTransNum", new ElasticOverride(ElasticCollectionType.None) );
                // Tt is PJ's only relation override; PJ's other relations take the default path.
                ovi.AddPropertyOverride( "Tt", new RelationOverride() { } );
            }

            /// <summary>
            /// TJ's constructor entry has no property rules, so all of TJ's field and relation
            /// overrides come from here.
            /// </summary>
            public static void AddOverrides_TJ( Dictionary<string, TableOverrideInfo> overrides )
            {
                if( !overrides.TryGetValue( "TJ", out TableOverrideInfo ovi ) )
                {
                    ovi = new TableOverrideInfo(PrimaryModules.GeneralJournalEntry);
                    overrides[ "TJ" ] = ovi;
                }
                ovi.AddPropertyOverride( "UserId", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Batch", new ElasticOverride(ElasticCollectionType.None) );
                ovi.AddPropertyOverride( "Uuid", new ElasticOverride(ElasticCollectionType.None) );
                // Relation overrides for TJ start here.
                ovi.AddPropertyOverride( "Entry", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Name", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Pc3", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Pc4", new RelationOverride() { } );
                ovi.AddPropertyOverride( "Job", new RelationOverride() { } );
            }
        }
    }
}
