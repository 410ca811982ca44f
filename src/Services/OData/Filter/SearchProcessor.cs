/*
 * Tests a search term against one record by case-insensitive substring match. The record is the
 * default range variable, whose Run callback supplies its buffer. Only fields that back one of the
 * file entry's indexes and are also elastic fields are checked, and only at occurrence 0.
 */
using System.Linq;
using WebServices.Services.OData.Filter.Visitors;

namespace WebServices.Services.OData.Filter
{
    internal class SearchProcessor: IPilotProcessor<bool>
    {
        private string searchTerm;
        
        public SearchProcessor(string searchTerm)
        {
            // The term is lowered once here, so each comparison only has to lower the field text.
            this.searchTerm = searchTerm.ToLower();
        }

        public bool Process(QueryRangeVariables variables)
        {
            var entity = variables.DefaultVariable;

            return entity.Run(recordMMD =>
            {
                foreach (var index in entity.FileEntry.IndexDefs.Values)
                {
                    if (entity.FileEntry.ElasticProperties.TryGetValue(index.FieldName, out var field))
                    {
                        if (recordMMD.GetFieldString(field.Index, 0).ToLower().Contains(searchTerm))
                        {
                            return true;
                        }
                    }
                }
                
                // Reached when no checked field contains the term, including when the file entry
                // has no indexes.
                return false;
            });
        }

        object IPilotProcessor.Process(QueryRangeVariables variables)
        {
            return Process(variables);
        }
    }
}
