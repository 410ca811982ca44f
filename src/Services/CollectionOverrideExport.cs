/*
 * Scans each entity's records in the database to find, for every elastic column and relation, the
 * largest number of values any one record holds, then writes C# source for the result through
 * CodeDOM. The generated partial ODataBuilder class gets a nested static AutoOverrides class with
 * one AddOverrides_ method per qualifying entity. It also gets an AddAutoOverrides method that
 * calls those methods, in dictionary order, against the instance's overrides member. Each
 * generated method marks the columns and relations seen with at most one value as non-collections.
 * Export is the entry point, and it builds the whole compile unit before it opens the output file.
 */
using Belrelor;
using Belrelor.Records.FieldIndices;
using Microsoft.CSharp;
using Pilot.Shared.Models;
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using WebServices.Models.OData;
using WebServices.Native;

namespace WebServices.Services
{
    class CollectionOverrideExport
    {
        /// <summary>
        /// Table overrides keyed by table name. AddSOOverrides fills this field the same way the
        /// generated methods fill their overrides parameter.
        /// </summary>
        private Dictionary<string, TableOverrideInfo> overrides = new Dictionary<string, TableOverrideInfo>();


        /// <summary>
        /// Builds the compile unit first and only then opens filePath for overwriting, since the
        /// false argument turns off appending. A failure while scanning records therefore leaves an
        /// existing file untouched. The output is indented three spaces per level.
        /// </summary>
        public static void Export(Dictionary<string, FileEntry> entityTypes, string filePath)
        {
            CodeCompileUnit compileUnit = CreateCodeCompileUnit(entityTypes);

            CSharpCodeProvider provider = new CSharpCodeProvider();
            using (StreamWriter sourceWriter = new StreamWriter(filePath, false))
            {
                using (IndentedTextWriter indentedTextWriter = new IndentedTextWriter(sourceWriter, "   "))
                {
                    provider.GenerateCodeFromCompileUnit(compileUnit, indentedTextWriter, new CodeGeneratorOptions());
                    indentedTextWriter.Flush();
                }
            }
        }

        /// <summary>
        /// Reads every record of every entity through the current thread's database. Its cost grows
        /// with the total record count, and it returns a unit holding one namespace and one class.
        /// </summary>
        private static CodeCompileUnit CreateCodeCompileUnit(Dictionary<string, FileEntry> entityTypes)
        {
            CodeCompileUnit compileUnit = new CodeCompileUnit();

            // Create the target namespace
            var codeNamespace = new CodeNamespace("WebServices");
            compileUnit.Namespaces.Add(codeNamespace);

            // These become using directives in the generated file, so unqualified snippets emitted
            // below, such as ElasticCollectionType.None, resolve there.
            codeNamespace.Imports.Add(new CodeNamespaceImport("System"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("System.Collections.Generic"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("System.Linq"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("Microsoft.OData.Edm"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("Pilot.Shared.Models"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("WebServices.Models.Enums"));
            codeNamespace.Imports.Add(new CodeNamespaceImport("WebServices.Models.OData"));

            // Create the class
            var classDecl = new CodeTypeDeclaration("ODataBuilder")
            {
                IsPartial = true,
                Attributes = MemberAttributes.Private
            };
            codeNamespace.Types.Add(classDecl);

            // Holds the per-entity methods, which are generated static and internal
            // (MemberAttributes.Assembly). The generated AddAutoOverrides calls them.
            var autoTypes = new CodeTypeDeclaration("AutoOverrides")
            {
                Attributes = MemberAttributes.Static | MemberAttributes.Private
            };
            classDecl.Members.Add(autoTypes);

            // Public, non-virtual (Final) instance method. Each pass of the entity loop that emits
            // a method also appends one call to it here.
            var autoCreate = new CodeMemberMethod()
            {
                Name = "AddAutoOverrides",
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
            };
            classDecl.Members.Add(autoCreate);

            // Handle of the thread's current database, used for every master-list and record read
            // below.
            ushort primdb = Db.GetThreadDbCur();
            foreach (KeyValuePair<string, FileEntry> type in entityTypes)
            {
                FileEntry fileEntry = type.Value;

                // Both arrays are indexed by property Index, so each length is the largest Index
                // plus one. With indices 0, 3 and 7 the array has 8 slots, and an entity with no
                // such properties gets an empty array. Slots start at 0 and end up holding the
                // largest count seen.
                int[] maxSubfieldByColumnIndex = new int[fileEntry.ElasticProperties.Any() 
                    ? fileEntry.ElasticProperties.Values.Max(p => p.Index) + 1 : 0];
                int[] maxSubfieldByRelationIndex = new int[fileEntry.RelationProperties.Any()
                     ? fileEntry.RelationProperties.Values.Max(p => p.Index) + 1 : 0];

                // Walks the entity's master list from MasterLinkDMA, following ML_fwdDMA until it
                // reaches 0. Elements whose record pointer is 0 are passed over but still advance
                // the walk.
                for (ulong recordDma = fileEntry.MasterLinkDMA; recordDma != 0; )
                {
                    MasterListElement masterList = MasterListElement.GetMLE(primdb, recordDma);
                    if (masterList.ML_rcdDMA != 0)
                    {
                        // Starts as default so the finally block can tell whether GetMMD produced
                        // a native record that must be freed.
                        ManagedMMD pMMD = default;
                        try
                        {
                            pMMD = ManagedMMD.GetMMD(primdb, masterList.ML_rcdDMA);

                            foreach (var prop in fileEntry.ElasticProperties.Values)
                            {
                                // Columns whose names start with VAR_VAR are left out here and
                                // again when statements are emitted. Their slots stay 0, so they
                                // never make the entity qualify.
                                if (prop.FieldName.StartsWith("VAR_VAR"))
                                {
                                    continue;
                                }

                                // The ref local writes the new maximum straight into the array
                                // slot. Once a slot exceeds 1 the column is already known to hold
                                // several values, so the native count is skipped for the remaining
                                // records.
                                ref int maxSubfieldCount = ref maxSubfieldByColumnIndex[prop.Index];
                                if (maxSubfieldCount <= 1)
                                {
                                    int subfieldCount = pMMD.SubfieldCount(prop.Index);
                                    if (subfieldCount > maxSubfieldCount)
                                    {
                                        maxSubfieldCount = subfieldCount;
                                    }
                                }
                            }

                            // Relations follow the same rule, with RelationCount in place of
                            // SubfieldCount.
                            foreach (var prop in fileEntry.RelationProperties.Values)
                            {
                                ref int maxSubfieldCount = ref maxSubfieldByRelationIndex[prop.Index];
                                if (maxSubfieldCount <= 1)
                                {
                                    int subfieldCount = pMMD.RelationCount(prop.Index);
                                    if (subfieldCount > maxSubfieldCount)
                                    {
                                        maxSubfieldCount = subfieldCount;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            // Frees the native record even when a count call throws, so each pass
                            // releases the record it read.
                            if (pMMD.Native != IntPtr.Zero)
                            {
                                ManagedMMD.FreeMMD(pMMD.Native);
                            }
                        }
                    }
                    recordDma = masterList.ML_fwdDMA;
                }

                // An entity gets a generated method only if some column or relation reached a
                // maximum of exactly 1. With column maxima [0, 3] and no relations it is skipped.
                // With [1, 4] it is emitted, and index 0 gets an override while index 3 does not.
                if (!((maxSubfieldByColumnIndex.Any(c => c == 1)) || (maxSubfieldByRelationIndex.Any(c => c == 1))))
                {
                    continue;
                }

                // The method name is AddOverrides_ followed by the entity's Name, so entity names
                // have to be distinct, valid C# identifiers for the output to compile.
                var autoSet = new CodeMemberMethod()
                {
                    Name = "AddOverrides_" + fileEntry.Name,
                    Attributes = MemberAttributes.Assembly | MemberAttributes.Static,
                };
                autoSet.Parameters.Add(new CodeParameterDeclarationExpression(typeof(Dictionary<string, TableOverrideInfo>), "overrides"));

                var tableOverrideName = "tableOverride";
                var tableOverrideVariable = new CodeVariableReferenceExpression(tableOverrideName);
                // Refers to the generated method's own overrides parameter, not to this class's
                // field.
                var overrides = new CodeArgumentReferenceExpression("overrides");
                autoSet.Statements.Add(new CodeVariableDeclarationStatement(typeof(TableOverrideInfo), tableOverrideName));
                // Emits if (overrides.TryGetValue(name, out tableOverride) == false). An existing
                // entry for the table is then reused and extended instead of being replaced.
                var ifStatement = new CodeConditionStatement(
                    new CodeBinaryOperatorExpression(
                        new CodeMethodInvokeExpression(
                            overrides,
                            "TryGetValue",
                            new CodePrimitiveExpression(fileEntry.Name),
                            new CodeDirectionExpression(FieldDirection.Out, tableOverrideVariable)
                        ),
                        CodeBinaryOperatorType.ValueEquality,
                        new CodePrimitiveExpression(false)
                    )
                );
                // A new entry is created with PrimaryModules.GeneralJournalEntry, written as a
                // fully qualified snippet, for every entity.
                ifStatement.TrueStatements.Add(
                    new CodeAssignStatement(
                        tableOverrideVariable,
                        new CodeObjectCreateExpression(
                            typeof(TableOverrideInfo),
                            new[]
                            {
                                new CodeSnippetExpression("Pilot.Shared.Models.PrimaryModules.GeneralJournalEntry"),
                            }
                        )
                    )
                );
                ifStatement.TrueStatements.Add(
                    new CodeAssignStatement(
                        new CodeIndexerExpression(
                            overrides,
                            new CodePrimitiveExpression(fileEntry.Name)
                        ),
                        tableOverrideVariable
                    )
                );
                autoSet.Statements.Add(ifStatement);
               

                foreach (var prop in fileEntry.ElasticProperties.Values)
                {
                    if (prop.FieldName.StartsWith("VAR_VAR"))
                    {
                        continue;
                    }

                    // Only columns whose largest count was 0 or 1 get an override. A slot of 0
                    // means no scanned record had a value there, and such a column is treated as
                    // single-valued too.
                    if (maxSubfieldByColumnIndex[prop.Index] > 1)
                    {
                        continue;
                    }

                    // Emits tableOverride.AddPropertyOverride(fieldName, new
                    // ElasticOverride(ElasticCollectionType.None)), keyed by the column's
                    // FieldName.
                    autoSet.Statements.Add(
                        new CodeExpressionStatement(
                            new CodeMethodInvokeExpression(
                                tableOverrideVariable,
                                "AddPropertyOverride",
                                new CodePrimitiveExpression(prop.FieldName),
                                new CodeObjectCreateExpression(
                                    typeof(ElasticOverride),
                                    new[]
                                    {
                                        new CodeSnippetExpression("ElasticCollectionType.None")
                                    }
                                )
                            )
                        )
                    );
                }

                // Relations are keyed by RelationName and given new RelationOverride(false).
                // Unlike columns, none of them is skipped by name.
                foreach (var prop in fileEntry.RelationProperties.Values)
                {
                    if (maxSubfieldByRelationIndex[prop.Index] > 1)
                    {
                        continue;
                    }

                    
                         autoSet.Statements.Add(
                            new CodeExpressionStatement(
                                new CodeMethodInvokeExpression(
                                    tableOverrideVariable,
                                    "AddPropertyOverride",
                                    new CodePrimitiveExpression(prop.RelationName),
                                    new CodeObjectCreateExpression(
                                        typeof(RelationOverride),
                                        new[]
                                        {
                                        new CodePrimitiveExpression(false)
                                        }
                                    )
                                )
                            )
                        );
                    
                }

                // Appends AutoOverrides.AddOverrides_<entity>(this.overrides) to AddAutoOverrides,
                // so the generated calls run in the order the dictionary enumerates entities.
                autoCreate.Statements.Add(
                    new CodeExpressionStatement(
                        new CodeMethodInvokeExpression(
                            new CodeTypeReferenceExpression(autoTypes.Name),
                            autoSet.Name,
                            new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "overrides")
                        )
                    )
                );
                autoTypes.Members.Add(autoSet);
                }

            return compileUnit;
        }

        /// <summary>
        /// Hand-written method of the same shape as the generated ones. It reuses or creates the SO
        /// entry, built with PrimaryModules.SalesOrderPro, in the overrides field and marks two
        /// columns as non-collections.
        /// </summary>
        void AddSOOverrides()
        {
            TableOverrideInfo tableOverride;

            if (!overrides.TryGetValue("SO", out tableOverride))
            {
                tableOverride = new TableOverrideInfo(PrimaryModules.SalesOrderPro);
                overrides["SO"] = tableOverride;
            }
            tableOverride.AddPropertyOverride("SOME_PROP", new ElasticOverride(ElasticCollectionType.None));
            tableOverride.AddPropertyOverride("NEXT_PROP", new ElasticOverride(ElasticCollectionType.None));
        }



        
    }
}
