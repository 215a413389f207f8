namespace DataLayer.Models.ViewModel
{
    /// <summary>
    /// Outcome of a repository call: status 1 done, 0 refused or not found, -1 failed; Data holds what was read or made.
    /// </summary>
    public class GeneralExecutionResponse
    {
        public int status { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
    }
}
