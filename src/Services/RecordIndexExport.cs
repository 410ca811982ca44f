/*
 * Generates a C# source file of field-index classes from the record descriptions, using CodeDom.
 * Export walks every entry, keeps only those whose raw name appears in recordNames, and for each
 * one builds a class named after the mapped prefix plus Fields. Inside it go up to three nested
 * classes: FixedFields, with offset and size properties and, where the type code is supported, Get
 * and Set methods that call ManagedMMD accessors; Fields, with elastic-field indices; and Rels,
 * with relation indices. FieldTypeToCodeDomType picks the CLR type for a fixed field, and one
 * duplicate counter per record keeps member names distinct.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.IO;
using System.Linq;
using Belrelor;

using WebServices.Models.OData;
using WebServices.Native;

namespace WebServices.Services
{
    public class RecordIndexExport
    {
        /// <summary>
        /// Maps raw record names, matched case-sensitively, to the class-name prefixes used in the
        /// generated file; a record whose name is absent gets no class. Values must stay distinct
        /// because each becomes a class named prefix plus Fields in one namespace, which is why
        /// SALES_CONTRACT and SALESCONTRACT map to SalesContract and SalesContract2.
        /// </summary>
        private static Dictionary<string, string> recordNames = new Dictionary<string, string>
        {
            { "DEALERS", "Dealers" },
            { "DEALERCITY", "DealerCity" },
            { "AR", "AccountsReceivable" },
            { "INVENTORY", "Inventory" },
            { "GJ", "GeneralJournal" },
            { "SI", "SalesInvoice" },
            { "PI", "PurchaseInvoice" },
            { "PO", "PurchaseOrder" },
            { "SO", "SalesOrder" },
            { "Process", "Process" },
            { "LOT", "Lot" },
            { "PEDIGREE", "Pedigree" },
            { "TRIALS", "Trials" },
            { "CONTRACT", "Contract" },
            { "INBRED", "Inbred" },
            { "SALES_CONTRACT", "SalesContract" },
            { "LABEL", "Label" },
            { "WEED", "Weed" },
            { "CROP", "Crop" },
            { "LAND", "Land" },
            { "AP", "AccountsPurchasable" },
            { "APMEMO", "AccountsPurchasableMemo" },
            { "APMULTICONTRACT", "AccountsPurchasableMultiContract" },
            { "ARMEMO", "AccountsReceivableMemo" },
            { "BLEND", "Blend" },
            { "BUDGET", "Budget" },
            { "CD", "CashDisbursement" },
            { "CHECKML", "CheckML" },
            { "CR", "CashReceipt" },
            { "EDI", "EDI" },
            { "EE", "EE" },
            { "EMP", "Employee" },
            { "EXCHANGE", "Exchange" },
            { "Finance", "Finance" },
            { "GL", "GeneralLedger" },
            { "GrowerContract", "GrowContract" },
            { "IC", "IC" },
            { "IMAGE", "Image" },
            { "INVENTORYAUX", "InventoryAux" },
            { "INVLIST", "InventoryList" },
            { "JOB", "Job" },
            { "JOBTASK", "JobTask" },
            { "LOCAL_SALES_TAX", "LocalSalesTax" },
            { "LOTCOST", "LotCost" },
            { "MEMORIZE", "Memorize" },
            { "NAME", "Name" },
            { "PATRICIA", "Patricia" },
            { "PJ", "PJ" },
            { "POS", "POS" },
            { "PREFERENCES", "Preferences" },
            { "RECEIVER", "Receiver" },
            { "REGISTRY", "Registry" },
            { "REPVARS", "RepVars" },
            { "SALESCONTRACT", "SalesContract2" },
            { "SEEDUSAGE", "SeedUsage" },
            { "SEEDUSE", "SeedUse" },
            { "SHIPPER", "Shipper" },
            { "SHIPTABLE", "ShipTable" },
            { "STATE_SALES_TAX", "StateSalesTax" },
            { "SUBTASK", "SubTask" },
            { "TAXTABLE", "TaxTable" },
            { "TIMETICKET", "TimeTicket" },
            { "TJ", "TJ" }
        };


        /// <summary>
        /// Builds the CodeDom tree for all listed records and writes it to filePath in one pass,
        /// replacing the file rather than appending. Record classes appear in the enumeration order
        /// of entityTypes.Values.
        /// </summary>
        public static void Export(Dictionary<string,FileEntry> entityTypes, string filePath)
        {
            // Namespace of the generated file; the imports are emitted as using directives for it.
            CodeNamespace fieldIndicesNamespace = new CodeNamespace("Belrelor.Records.FieldIndices");
            fieldIndicesNamespace.Imports.Add(new CodeNamespaceImport("System"));
            fieldIndicesNamespace.Imports.Add(new CodeNamespaceImport("System.Collections.Generic"));
            fieldIndicesNamespace.Imports.Add(new CodeNamespaceImport("System.Linq"));

            // Built from the runtime type, so generated parameters name ManagedMMD by its full
            // name and its namespace needs no import.
            CodeTypeReference managedRecordTypeReference = new CodeTypeReference(typeof(Belrelor.ManagedMMD));

            foreach (var fileEntry in entityTypes.Values)
            {
                var recordName = GetName(fileEntry);
                if (recordName == null)
                {
                    continue;
                }

                // For example, a record named INVENTORY yields a class InventoryFields holding up
                // to three nested classes.
                var recordEntryType = new CodeTypeDeclaration(recordName + "Fields");
                recordEntryType.Attributes = MemberAttributes.Public|MemberAttributes.Static;
                fieldIndicesNamespace.Types.Add(recordEntryType);

                // Shared by the fixed, elastic and relation loops of one record, so a name seen in
                // any of them gets a numeric suffix in later ones. The first use stores 2 and
                // keeps the name; three fields named Price become Price, Price2 and Price3,
                // because the suffix is the count before it is incremented.
                Dictionary<string, int> fieldCount = new Dictionary<string, int>();

                // Nested class holding, for each public fixed field, an offset property, a size
                // property and, for supported types, accessor methods; fixedFieldsRef lets those
                // methods refer to the properties as FixedFields.Name.
                var fixedFields = new CodeTypeDeclaration("FixedFields");
                fixedFields.Attributes = MemberAttributes.Public | MemberAttributes.Static;
                CodeTypeReferenceExpression fixedFieldsRef = new CodeTypeReferenceExpression(fixedFields.Name);
                foreach (var field in fileEntry.FixedProperties.Values)
                {
                    // Fields without a public name are left out entirely and take no part in
                    // duplicate counting.
                    if (String.IsNullOrEmpty(field.PublicName))
                    {
                        continue;
                    }
                    var readableName = field.PublicName;

                    int duplicateCount;
                    if (fieldCount.TryGetValue(readableName, out duplicateCount))
                    {
                        fieldCount[readableName] = duplicateCount + 1;
                        readableName = readableName + duplicateCount;
                    }
                    else
                    {
                        fieldCount[readableName] = 2;
                    }
                    // Snippets are emitted as written, producing lines such as public static int
                    // Price => 12; the Name is set so the accessor calls below can reference the
                    // property by the same, possibly suffixed, name.
                    CodeSnippetTypeMember offsetMember = new CodeSnippetTypeMember(String.Format("         public static int {0} => {1};", readableName,field.Offset)) { Name = readableName };

                    CodeSnippetTypeMember sizeMember = new CodeSnippetTypeMember(String.Format("         public static int {0} => {1};", readableName + "Size", field.FieldSize)) { Name = readableName + "Size" };
                    fixedFields.Members.Add(offsetMember);
                    fixedFields.Members.Add(sizeMember);
                    // Only the low seven bits select the type, so a code of 136 is treated as 8;
                    // FieldTypeToCodeDomType applies the same mask itself.
                    var fType = field.FieldType & 127;
                    var fieldCodeDomType = FieldTypeToCodeDomType(field.FieldType);
                    if (fieldCodeDomType != null)
                    {
                        var getter = new CodeMemberMethod
                        {
                            Attributes = MemberAttributes.Public | MemberAttributes.Static,
                            Name = "Get" + readableName,
                            ReturnType = fieldCodeDomType
                        };
                        // Generated methods take the record as a parameter, so they act on
                        // whichever record instance the caller supplies.
                        getter.Parameters.Add(new CodeParameterDeclarationExpression(managedRecordTypeReference, "record"));
                        var setter = new CodeMemberMethod
                        {
                            Attributes = MemberAttributes.Public | MemberAttributes.Static,
                            Name = "Set" + readableName,
                        };
                        setter.Parameters.Add(new CodeParameterDeclarationExpression(managedRecordTypeReference, "record"));
                        setter.Parameters.Add(new CodeParameterDeclarationExpression(fieldCodeDomType, "value"));

                        // Codes 8 and 18 map to string and are read with GetFixedString, which
                        // takes both the offset and the size property.
                        if (fType == BelrelorConstants.DataTypes._FLAGSTRING || fType == BelrelorConstants.DataTypes._STRING)
                        {
                            getter.Statements.Add(
                                new CodeMethodReturnStatement(
                                    new CodeMethodInvokeExpression(
                                        new CodeArgumentReferenceExpression("record"),
                                        nameof(ManagedMMD.GetFixedString),
                                        new CodePropertyReferenceExpression(fixedFieldsRef, offsetMember.Name),
                                        new CodePropertyReferenceExpression(fixedFieldsRef, sizeMember.Name))));
                            fixedFields.Members.Add(getter);
                            fixedFields.Members.Add(setter);
                        }
                        else
                        {
                            string getterName;
                            string setterName;
                            // Each supported numeric code selects a Get and Put pair on ManagedMMD
                            // by width; codes sharing a case share that pair, so 2 and 14 both use
                            // the 16-bit accessors.
                            switch (fType)
                            {
                                case BelrelorConstants.DataTypes._BYTE:
                                case BelrelorConstants.DataTypes._BITBYTE:
                                {
                                    (getterName, setterName) = (nameof(ManagedMMD.GetFixedField8), nameof(ManagedMMD.PutFixedField8));
                                    break;
                                }
                                case BelrelorConstants.DataTypes._WORD:
                                case BelrelorConstants.DataTypes._BITWORD:
                                {
                                    (getterName, setterName) = (nameof(ManagedMMD.GetFixedField16), nameof(ManagedMMD.PutFixedField16));
                                    break;
                                }
                                case BelrelorConstants.DataTypes._LWORD:
                                case BelrelorConstants.DataTypes._BITLWORD:
                                {
                                    (getterName, setterName) = (nameof(ManagedMMD.GetFixedField32), nameof(ManagedMMD.PutFixedField32));
                                    break;
                                }
                                case BelrelorConstants.DataTypes._DBLLWORD:
                                case BelrelorConstants.DataTypes._BITLLWORD:
                                {
                                    (getterName, setterName) = (nameof(ManagedMMD.GetFixedField64), nameof(ManagedMMD.PutFixedField64));
                                    break;
                                }
                                case BelrelorConstants.DataTypes._DBLFLOAT:
                                {
                                    (getterName, setterName) = (nameof(ManagedMMD.GetFixedFieldDouble), nameof(ManagedMMD.PutFixedFieldDouble));
                                    break;
                                }
                                case BelrelorConstants.DataTypes._FLOAT:
                                {
                                    (getterName, setterName) = (nameof(ManagedMMD.GetFixedFieldSingle), nameof(ManagedMMD.PutFixedFieldSingle));
                                    break;
                                }
                                // Codes that have a CodeDom type but no case here, such as 10
                                // (DateTime), get neither getter nor setter, leaving only their
                                // offset and size properties.
                                default:
                                {
                                    (getterName, setterName) = (null, null);
                                    break;
                                }
                            }

                            // For a 32-bit field named Qty, the getter becomes return
                            // record.GetFixedField32(FixedFields.Qty); and the setter calls
                            // record.PutFixedField32(FixedFields.Qty, value).
                            if (getterName != null)
                            {
                                getter.Statements.Add(
                                    new CodeMethodReturnStatement(
                                    new CodeMethodInvokeExpression(
                                        new CodeArgumentReferenceExpression("record"),
                                        getterName,
                                        new CodePropertyReferenceExpression(fixedFieldsRef, offsetMember.Name))));
                                setter.Statements.Add(
                                    new CodeExpressionStatement(
                                    new CodeMethodInvokeExpression(
                                        new CodeArgumentReferenceExpression("record"),
                                        setterName,
                                        new CodePropertyReferenceExpression(fixedFieldsRef, offsetMember.Name),
                                        new CodeArgumentReferenceExpression("value"))));
                                fixedFields.Members.Add(getter);
                                fixedFields.Members.Add(setter);

                            }
                        }
                    } else
                    {
                        // The note is attached to the FixedFields class itself, so it reaches the
                        // output only if that class ends up with members.
                        fixedFields.Comments.Add(new CodeCommentStatement("Unsupported type " + fType));
                    }
                }
                // Empty nested classes are not emitted; a listed record with no public fields
                // yields an empty outer class.
                if (fixedFields.Members.Count > 0)
                {
                    recordEntryType.Members.Add(fixedFields);
                }

                // Elastic fields contribute their Index, not an offset, and get only an index
                // property with no accessors.
                var fields = new CodeTypeDeclaration("Fields");
                fields.Attributes = MemberAttributes.Public | MemberAttributes.Static;
                foreach (var field in fileEntry.ElasticProperties.Values)
                {
                    if (String.IsNullOrEmpty(field.PublicName))
                    {
                        continue;
                    }

                    var readableName = field.PublicName;

                    int duplicateCount;
                    if (fieldCount.TryGetValue(readableName, out duplicateCount))
                    {
                        fieldCount[readableName] = duplicateCount + 1;
                        readableName = readableName + duplicateCount;
                    }
                    else
                    {
                        fieldCount[readableName] = 2;
                    }

                    // Unlike the fixed members, no Name is set, because nothing in the tree
                    // references these properties.
                    CodeSnippetTypeMember offsetMember = new CodeSnippetTypeMember(String.Format("         public static int {0} => {1};", readableName, field.Index));
                    fields.Members.Add(offsetMember);
                }
                if (fields.Members.Count > 0)
                {
                    recordEntryType.Members.Add(fields);
                }
                // Relation properties follow the same pattern as elastic fields and share the same
                // duplicate counter.
                var rels = new CodeTypeDeclaration("Rels");
                rels.Attributes = MemberAttributes.Public | MemberAttributes.Static;
                foreach (var field in fileEntry.RelationProperties.Values)
                {
                    if (String.IsNullOrEmpty(field.PublicName))
                    {
                        continue;
                    }

                    var readableName = field.PublicName;

                    int duplicateCount;
                    if (fieldCount.TryGetValue(readableName, out duplicateCount))
                    {
                        fieldCount[readableName] = duplicateCount + 1;
                        readableName = readableName + duplicateCount;
                    }
                    else
                    {
                        fieldCount[readableName] = 2;
                    }

                    CodeSnippetTypeMember offsetMember = new CodeSnippetTypeMember(String.Format("         public static int {0} => {1};", readableName, field.Index));
                    rels.Members.Add(offsetMember);
                }
                if (rels.Members.Count > 0)
                {
                    recordEntryType.Members.Add(rels);
                }
            }
            // All record classes go into one namespace in one compile unit, which the C# provider
            // turns into source text.
            var compileUnit = new CodeCompileUnit();
            compileUnit.Namespaces.Add(fieldIndicesNamespace);
            CSharpCodeProvider codeProvider = new CSharpCodeProvider();

            // Passing false replaces any existing file at the path instead of appending to it.
            using (StreamWriter writer = new StreamWriter(filePath, false))
            using (IndentedTextWriter indentedTextWriter = new IndentedTextWriter(writer, "   "))
            {
                codeProvider.GenerateCodeFromCompileUnit(compileUnit, indentedTextWriter, new CodeGeneratorOptions());
                indentedTextWriter.Flush();
                // Returning inside the using blocks still disposes both writers, which closes the
                // file.
                return;
            }
        }

        /// <summary>
        /// Masks the code to its low seven bits and maps it to the CLR type used in generated
        /// signatures; codes sharing a type, such as 3 and 15 for Int32, behave alike. Code 7 and
        /// any unlisted code give null, which the caller turns into an Unsupported type comment.
        /// </summary>
        public static CodeTypeReference FieldTypeToCodeDomType(int fType)
        {
            switch (fType & 127)
            {
                case BelrelorConstants.DataTypes._BYTE:
                    return new CodeTypeReference(typeof(byte));
                case BelrelorConstants.DataTypes._WORD:
                    return (new CodeTypeReference(typeof(UInt16)));
                case BelrelorConstants.DataTypes._LWORD:
                    return (new CodeTypeReference(typeof(Int32)));
                case BelrelorConstants.DataTypes._DBLLWORD:
                    return (new CodeTypeReference(typeof(Int64)));
                case BelrelorConstants.DataTypes._FLOAT:
                    return (new CodeTypeReference(typeof(Single)));
                case BelrelorConstants.DataTypes._DBLFLOAT:
                    return (new CodeTypeReference(typeof(Double)));
                case BelrelorConstants.DataTypes._BUFFER:
                    return (null);
                case BelrelorConstants.DataTypes._STRING:
                    return (new CodeTypeReference(typeof(string)));
                case BelrelorConstants.DataTypes._DATE:
                    return (new CodeTypeReference(typeof(DateTime)));
                case BelrelorConstants.DataTypes._BITBYTE:
                    return (new CodeTypeReference(typeof(byte)));
                case BelrelorConstants.DataTypes._BITWORD:
                    return (new CodeTypeReference(typeof(UInt16)));
                case BelrelorConstants.DataTypes._BITLWORD:
                    return (new CodeTypeReference(typeof(Int32)));
                case BelrelorConstants.DataTypes._BITLLWORD:
                    return (new CodeTypeReference(typeof(Int64)));
                case BelrelorConstants.DataTypes._FLAGSTRING:
                    return (new CodeTypeReference(typeof(string)));
            }
            return null;
        }

        /// <summary>
        /// Hand-written class mirroring the generated shape for a 16-bit fixed field: an index
        /// property, a getter passing it to GetFixedField16, and a size of 2.
        /// </summary>
        static class Test
        {
            public static int IdIndex => -2;
            public static ushort GetId(ManagedMMD record)
            {
                return record.GetFixedField16(IdIndex);
            }
            public static int IdSize = 2;
        }
        /// <summary>
        /// Returns null for a record not in recordNames, which Export takes as the signal to skip
        /// that record.
        /// </summary>
        private static string GetName(FileEntry fileEntry)
        {
            string name;
            if (!recordNames.TryGetValue(fileEntry.Name, out name))
            {
                return null;
            }
            return name;
        }
    }
}
