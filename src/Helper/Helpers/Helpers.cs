using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Helper.Helpers
{
    public static class Helpers
    {
        public static class StringValidator
        {
            /// <summary>
            /// The max length the EF model gives the column of the table, or 0 when it sets none.
            /// </summary>
            public static int GetColumnMaxLength(IModel model, string table, string column)
            {
                var entity = model.GetEntityTypes().FirstOrDefault(e => e.GetTableName() == table);
                var property = entity?.GetProperties().FirstOrDefault(p => p.GetColumnName() == column);
                return property?.GetMaxLength() ?? 0;
            }
        }
    }
}
