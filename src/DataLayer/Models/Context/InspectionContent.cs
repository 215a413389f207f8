namespace DataLayer.Models.Context
{
    public class Inspection
    {
        public int Id { get; set; }
        public string InspectionRefid { get; set; }
        public string Capacity { get; set; }
        public int? InspectionClassificationId { get; set; }

        public Apminspectionclassification InspectionClassification { get; set; }
        public ICollection<Apmincheckingcomponentremoved> Apmincheckingcomponentremoveds { get; set; } = new List<Apmincheckingcomponentremoved>();
    }

    public class Apminspectionclassification
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Apmincheckingcomponentremoved
    {
        public int Id { get; set; }
        public int InspectionId { get; set; }
        public string Checkingcompid { get; set; }
    }

    public class Classificationmodule
    {
        public int ClassificationmoduleId { get; set; }
        public string ModuleName { get; set; }
        public string Representative { get; set; }

        public ICollection<Apminspectionclassificationcomponent> Apminspectionclassificationcomponents { get; set; } = new List<Apminspectionclassificationcomponent>();
    }

    public class Apminspectionclassificationcomponent
    {
        public int Id { get; set; }
        public int ClassificationmoduleId { get; set; }
        public string InspectioncompRefid { get; set; }
        public string InspectioncompComp { get; set; }
        public string Subcategory { get; set; }
        public string InspectioncompMethod { get; set; }
        public string Inspectioncomptype { get; set; }
        public string BenchmarkStd { get; set; }
    }
}
