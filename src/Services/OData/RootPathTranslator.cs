/*
 * Walks the parsed OData resource path to find what a request addresses, then runs the GET or POST
 * against the record database. StartTranslator turns an entity set segment into a
 * FileEntryTranslator for that set's file entry, and FileEntryTranslator turns a key segment into
 * a KeyedPathTranslator for one record found through an index. The translator returned for the
 * last segment is the one asked to run: FileEntryTranslator counts or lists records by following
 * the master list chain, or creates records from JSON, and KeyedPathTranslator writes one record.
 * Every translator shares the request context and builds its own EntityBuilder over its file
 * entry.
 */
using System;
using System.Collections.Generic;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Newtonsoft.Json.Linq;
using Belrelor;
using WebServices.Models.OData;
using WebServices.Native;

namespace WebServices.Services.OData
{
    /// <summary>
    /// Each Translate override returns the translator for the next path segment. Segment kinds that
    /// a subclass does not override get the base PathSegmentTranslator behaviour.
    /// </summary>
    internal abstract class RootPathTranslator : Microsoft.OData.UriParser.PathSegmentTranslator<RootPathTranslator>
    {
        protected readonly PilotODataContext context;
        protected readonly FileEntry currentFileEntry;
        protected readonly EntityBuilder entityBuilder;

        public RootPathTranslator(PilotODataContext context, FileEntry currentFileEntry)
        {
            this.context = context;
            this.currentFileEntry = currentFileEntry;
            // The builder is bound to the file entry given here, which StartTranslator passes as
            // null.
            this.entityBuilder = new EntityBuilder(context, currentFileEntry);
        }

        public abstract void RunGetInContext(ODataUri oDataUri, ODataMessageWriter writer);

        public abstract void RunPostInContext(ODataUri oDataUri, ODataMessageWriter writer, JToken content);
    }

    /// <summary>
    /// Translator for the empty path before any segment is read. It has no file entry, so both run
    /// methods throw and only the entity set segment is translated.
    /// </summary>
    internal class StartTranslator : RootPathTranslator
    {
        public StartTranslator(PilotODataContext context) : base(context, null)
        {
        }

        public override void RunGetInContext(ODataUri oDataUri, ODataMessageWriter writer)
        {
            throw new InvalidOperationException("Can not run with no context.");
        }

        public override void RunPostInContext(ODataUri oDataUri, ODataMessageWriter writer, JToken content)
        {
            throw new InvalidOperationException("Can not run with no context.");
        }

        public override RootPathTranslator Translate(Microsoft.OData.UriParser.EntitySetSegment segment)
        {
            // Only entity sets registered in context.SetsToFileEntry resolve to a file entry. Any
            // other set goes to the base Translate.
            if (context.SetsToFileEntry.TryGetValue(segment.EntitySet, out var fileEntry))
            {
                return new FileEntryTranslator(context, segment, fileEntry);
            }

            return base.Translate(segment);
        }
    }

    /// <summary>
    /// Addresses a whole entity set, meaning every record of one file entry. It can count, list and
    /// create records, or narrow to one record through a key segment.
    /// </summary>
    internal class FileEntryTranslator : RootPathTranslator, IEntityTypePath
    {
        private Microsoft.OData.UriParser.EntitySetSegment segment;
        public FileEntry FileEntry => currentFileEntry;

        public FileEntryTranslator(PilotODataContext context, Microsoft.OData.UriParser.EntitySetSegment segment,
            FileEntry fileEntry) : base(context, fileEntry)
        {
            this.segment = segment;
        }

        public override void RunGetInContext(ODataUri odataUri, ODataMessageWriter writer)
        {
            // With $count the records are only counted and a single value is written. Without it,
            // the records themselves are written as a resource set.
            if (odataUri.QueryCount == true)
            {
                long count = odataUri.Skip.HasValue ? -odataUri.Skip.Value : 0;
                ulong addressDMA = FileEntry.MasterLinkDMA;
                // Master list elements form a chain through ML_fwdDMA, and a DMA of 0 ends it.
                while (addressDMA != 0)
                {
                    if (!odataUri.Top.HasValue || count < odataUri.Top)
                    {
                        var mle = MasterListElement.GetMLE(context.DBcur, addressDMA);
                        // An element with a zero record DMA is not counted, but the loop still
                        // follows its forward link.
                        if (mle.ML_rcdDMA != 0)
                        {
                            unsafe
                            {
                                // Starts as default so the finally block can test Native even when
                                // GetMMD throws.
                                var mmd = default(ManagedMMD);
                                try
                                {
                                    mmd = ManagedMMD.GetMMD(context.DBcur, mle.ML_rcdDMA);
                                    // A record counts only when its buffer actually loaded,
                                    // meaning the native pointer is non-zero.
                                    if (mmd.Native != IntPtr.Zero)
                                    {
                                        count++;
                                    }
                                }
                                finally
                                {
                                    // The loaded buffer is freed on every path, including when
                                    // counting throws.
                                    if (mmd.Native != IntPtr.Zero)
                                    {
                                        ManagedMMD.FreeMMD(mmd.Native);
                                    }
                                }
                            }
                        }

                        addressDMA = mle.ML_fwdDMA;
                    }
                    else
                    {
                        break;
                    }
                }

                // Count is still negative when there were fewer records than $skip, and negative
                // results are written as 0.
                writer.WriteValue(count < 0 ? 0 : count);
            }
            else
            {
                var rootEntity = new EntityItem();
                // The same EntityItem, carrying select/expand, filter and search, is reused for
                // every record in the set.
                rootEntity.SelectExpand = odataUri.SelectAndExpand;
                rootEntity.SetProcessors(odataUri.Filter, odataUri.Search, context);
                var odataWriter = writer.CreateODataResourceSetWriter(FileEntry.EntitySet);
                var start = new ODataResourceSet();
                // Gives the writer the set name from the URL segment and the file entry's name as
                // the entity type name.
                start.SetSerializationInfo(new ODataResourceSerializationInfo()
                {
                    NavigationSourceName = segment.Identifier,
                    NavigationSourceEntityTypeName = FileEntry.Name
                });
                // Records are written inside the Write callback so that each entry is nested
                // within the resource set.
                odataWriter.Write(start, () =>
                {
                    // Same skip and top scheme as the count branch, except count grows only when
                    // HandleEntity returns true. Records matched while count is still negative
                    // are skipped, not written.
                    long count = odataUri.Skip.HasValue ? -odataUri.Skip.Value : 0;
                    ulong addressDMA = FileEntry.MasterLinkDMA;
                    while (addressDMA != 0)
                    {
                        if (!odataUri.Top.HasValue || count < odataUri.Top)
                        {
                            var mle = MasterListElement.GetMLE(context.DBcur, addressDMA);
                            if (mle.ML_rcdDMA != 0 && entityBuilder.HandleEntity(odataWriter,
                                currentFileEntry,
                                rootEntity, context.DBcur, mle.ML_rcdDMA, count >= 0))
                            {
                                count++;
                            }

                            addressDMA = mle.ML_fwdDMA;
                        }
                        else
                        {
                            break;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Creates records from a JSON object or an array of objects. Nested related objects are
        /// saved before the record that refers to them.
        /// </summary>
        public override void RunPostInContext(ODataUri oDataUri, ODataMessageWriter writer, JToken content)
        {
            // Fills a new record buffer from the JSON properties right away, but returns the save
            // step as a function. Running that function first runs the finishers, which save the
            // nested records and store their DMAs in this record's relations, then saves this
            // record and returns its DMA.
            unsafe Func<ulong> HandleObject(JObject valueObject, FileEntry fileEntry)
            {
                var recordMMD = default(ManagedMMD);
                try
                {
                    recordMMD = ManagedMMD.MakeMMD(context.DBcur, 1);
                    // One action per nested related object. Each one saves the child record and
                    // links it into this record.
                    var finishers = new List<Action>();
                    foreach (var property in valueObject.Properties())
                    {
                        // A property name is looked up first among elastic fields, then fixed
                        // fields, then relations, then complex fields. Names that match none of
                        // these are ignored.
                        if (fileEntry.ElasticProperties.TryGetValue(property.Name, out var elasticField))
                        {
                            // A scalar goes to occurrence 0, and array elements go to occurrences
                            // 1, 2 and so on. For example, ["a","b"] sets occurrence 1 to "a" and
                            // occurrence 2 to "b".
                            if (property.Value is JValue jValue)
                            {
                                elasticField.SetValue(recordMMD, 0, jValue);
                            }
                            else if (property.Value is JArray jArray)
                            {
                                int i = 1;
                                foreach (var element in jArray)
                                {
                                    elasticField.SetValue(recordMMD, i, (JValue) element);
                                    i++;
                                }
                            }
                        }
                        else if (fileEntry.FixedProperties.TryGetValue(property.Name, out var fixedField))
                        {
                            fixedField.SetValue(recordMMD, (JValue) property.Value);
                        }
                        else if (fileEntry.RelationProperties.TryGetValue(property.Name, out var relationDef))
                        {
                            // The nested object's buffer is built now by recursion, but it is
                            // saved only when this record's finisher runs.
                            var subValueObject = (JObject) property.Value;
                            var run = HandleObject(subValueObject, relationDef.TargetFileEntry);
                            finishers.Add(() =>
                            {
                                ((ManagedMMD) recordMMD).PutRelation(relationDef.Index, run());
                            });
                        }
                        else if (fileEntry.ComplexFields.TryGetValue(property.Name, out var complexDef))
                        {
                            // A complex field is an array of objects, and item i (counted from 1)
                            // writes its elastic fields at occurrence i and its relations at
                            // sub-index i. Inner names are looked up in this same file entry's
                            // elastic and relation tables, and other inner properties are ignored.
                            var complexValue = (JArray) property.Value;
                            int i = 1;
                            foreach (var item in complexValue)
                            {
                                var complexItem = (JObject) item;
                                foreach (var innerProp in complexItem.Properties())
                                {
                                    if (fileEntry.ElasticProperties.TryGetValue(innerProp.Name, out elasticField))
                                    {
                                        if (innerProp.Value is JValue innerVal)
                                        {
                                            elasticField.SetValue(recordMMD, i, innerVal);
                                        }
                                    }
                                    else if (fileEntry.RelationProperties.TryGetValue(innerProp.Name, out relationDef))
                                    {
                                        var subValueObject = (JObject) innerProp.Value;
                                        var run = HandleObject(subValueObject, relationDef.TargetFileEntry);
                                        // Copies i and relationDef so that the lambda captures this
                                        // item's number and relation. The shared counter keeps
                                        // growing, and the shared relationDef is assigned again,
                                        // after the lambda is created.
                                        int subIndex = i;
                                        var subRelationDef = relationDef;
                                        finishers.Add(() =>
                                        {
                                            ((ManagedMMD) recordMMD).PutRelation(subRelationDef.Index, subIndex,
                                                run());
                                        });
                                    }
                                }

                                i++;
                            }
                        }
                    }

                    // From here on the returned function owns the record buffer and frees it after
                    // saving.
                    return () =>
                    {
                        foreach (var finisher in finishers)
                        {
                            finisher();
                        }

                        // The finishers have already run at this point, so the relation DMAs are
                        // in place before the record is saved.
                        var dma = ManagedMMD.SaveMMD(context.DBcur, recordMMD.Native);

                        if (recordMMD.Native != IntPtr.Zero)
                        {
                            ManagedMMD.FreeMMD(recordMMD.Native);
                            recordMMD = default(ManagedMMD);
                        }

                        return dma;
                    };
                }
                catch (Exception)
                {
                    // The buffer is freed here only when building fails, and the exception is
                    // rethrown.
                    if (recordMMD.Native != IntPtr.Zero)
                    {
                        ManagedMMD.FreeMMD(recordMMD.Native);
                        recordMMD = default(ManagedMMD);
                    }

                    throw;
                }
            }

            // Every object in the array is built before any of them is saved, so a property that
            // fails to convert in any element throws before the first save. The saves then run in
            // array order.
            if (content is JArray arrContent)
            {
                var work = new List<Func<ulong>>();
                foreach (var entity in arrContent)
                {
                    work.Add(HandleObject((JObject) entity, currentFileEntry));
                }

                foreach (var actual in work)
                {
                    actual();
                }
            }
            else if (content is JObject objContent)
            {
                var final = HandleObject(objContent, currentFileEntry);
                final();
            }
        }


        public override RootPathTranslator Translate(Microsoft.OData.UriParser.KeySegment segment)
        {
            // Only the first key of the segment is used.
            var key = System.Linq.Enumerable.First(segment.Keys);

            // The key name must be one of the file entry's index definitions, and its value must
            // be a string. Otherwise, or when the index cannot be opened or the lookup returns a
            // DMA of 0, null is returned.
            if (FileEntry.IndexDefs.TryGetValue(key.Key, out var index))
            {
                if (key.Value is string val)
                {
                    unsafe
                    {
                        var indexStruct = Belrelor.Index.OpenIndex(context.DBcur, (ushort) FileEntry.Id, index.IndexNum);
                        if (indexStruct != IntPtr.Zero)
                        {
                            var foundDMA = Record.IndexBest(context.DBcur, indexStruct, val);
                            if (foundDMA != 0)
                            {
                                return new KeyedPathTranslator(context, foundDMA, segment, FileEntry);
                            }
                        }
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Addresses a single record by its DMA in one file entry. It supports GET only.
    /// </summary>
    internal class KeyedPathTranslator : RootPathTranslator, ISpecificEntity
    {
        private readonly Microsoft.OData.UriParser.KeySegment segment;
        public FileEntry FileEntry => currentFileEntry;
        public ulong DMA { get; }

        public KeyedPathTranslator(PilotODataContext context, ulong dma, Microsoft.OData.UriParser.KeySegment segment,
            FileEntry fileEntry) : base(context, fileEntry)
        {
            this.DMA = dma;
            this.segment = segment;
        }

        public override RootPathTranslator Translate(Microsoft.OData.UriParser.NavigationPropertySegment segment)
        {
            if (segment.EdmType is IEdmEntityType entityType)
            {
                context.EntityToFileEntry.TryGetValue(entityType, out var nextFileEntry);
            }

            return base.Translate(segment);
        }

        public override void RunGetInContext(ODataUri odataUri, ODataMessageWriter writer)
        {
            // Same EntityItem setup as the set listing, but a single resource is written for the
            // one DMA. The result of HandleEntity is not used.
            var rootEntity = new EntityItem();
            rootEntity.SelectExpand = odataUri.SelectAndExpand;
            rootEntity.SetProcessors(odataUri.Filter, odataUri.Search, context);
            var odataWriter = writer.CreateODataResourceWriter(segment.NavigationSource);
            entityBuilder.HandleEntity(odataWriter, currentFileEntry, rootEntity, context.DBcur, DMA);
        }

        public override void RunPostInContext(ODataUri oDataUri, ODataMessageWriter writer, JToken content)
        {
            // Records cannot be created under a single-record path.
            throw new NotSupportedException();
        }
    }
}
