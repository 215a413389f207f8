namespace DataLayer.Data
{
    public static class User_Access_Data
    {
        /// <summary>True when the inspection exists and the subitem belongs to the item, so its state may be written (again).</summary>
        public static bool CheckStateRetry(string inspectionRefId, int itemId, int subitemId)
        {
            using var context = new gallenex_incheckContext1();
            return context.Inspections.Any(i => i.InspectionRefid == inspectionRefId)
                && context.Checklistsubitems.Any(s => s.Id == subitemId && s.ChecklistitemId == itemId);
        }
    }
}
