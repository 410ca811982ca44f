/*
 * Turns one select or expand item of the client's query into a property of the current record.
 * Each translation walks the item's path one segment at a time through a chain of
 * SelectPathTranslator objects, starting from StartSelectPathTranslator. The final step then runs
 * with the item's nested select, filter and search options and the current sub-index. The result
 * is either a ready value property or a deferred writer for nested output.
 */
using System;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using Pilot.Shared;
using Belrelor;
using WebServices.Models.OData;

namespace WebServices.Services.OData
{
    /// <summary>
    /// This is the base of the two result kinds, and the protected constructor keeps it from being
    /// created directly.
    /// </summary>
    internal abstract class EntityProperty
    {
        protected EntityProperty()
        {
        }
    }

    internal class EntityValueProperty : EntityProperty
    {
        public Microsoft.OData.ODataProperty Property { get; set; }
    }

    internal class EntityDeferredProperty : EntityProperty
    {
        /// <summary>
        /// Runs later with the writer, once the owning resource is open.
        /// </summary>
        public Action<Microsoft.OData.ODataWriter> Finish { get; set; }
    }

    internal class PropertyTranslator : SelectItemTranslator<EntityProperty>
    {
        private readonly FileEntry fileEntry;
        private readonly PilotODataContext context;
        private readonly ManagedMMD recordMMD;
        private readonly int? subIndex;

        public PropertyTranslator(FileEntry fileEntry, PilotODataContext context, ManagedMMD recordMMD, int? subIndex)
        {
            this.fileEntry = fileEntry;
            this.context = context;
            this.recordMMD = recordMMD;
            this.subIndex = subIndex;
        }

        public override EntityProperty Translate(ExpandedNavigationSelectItem item)
        {
            SelectPathTranslator path = new StartSelectPathTranslator(fileEntry, context, recordMMD);
            foreach (var property in item.PathToNavigationProperty)
            {
                // Each segment returns the translator for the next step, and a null result means
                // the path did not resolve.
                path = property.TranslateWith(path);
            }

            if (path == null)
            {
                // EntityBuilder.MakeProps ignores a null result, so a path that does not resolve
                // yields no property.
                return null;
            }

            // The sub-index is passed on so that paths inside a multi-value complex item read that
            // item's values.
            return (path.RunInContext(item.SelectAndExpand,
                item.FilterOption, item.SearchOption,
                subIndex));
        }

        public override EntityProperty Translate(PathSelectItem item)
        {
            SelectPathTranslator path = new StartSelectPathTranslator(fileEntry, context, recordMMD);
            foreach (var property in item.SelectedPath)
            {
                path = property.TranslateWith(path);
            }

            if (path == null)
            {
                return null;
            }

            return (path.RunInContext(item.SelectAndExpand, item.FilterOption, item.SearchOption, subIndex));
        }
    }
}
