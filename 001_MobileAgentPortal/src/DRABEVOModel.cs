namespace DRABEVOModel
{
    /// <summary>
    /// A category quote question as the category quote question query returns it: the question
    /// with its display condition and the product codes it is left out for.
    /// </summary>
    public class CategoryQuoteQuestionsView : MobileAgentPortal.CategoryQuoteQuestions
    {
        public string display_condition { get; set; }
        public string product_code_exclusions { get; set; }
    }

    /// <summary>
    /// A key definition row as the key definitions of a coverage id query returns it.
    /// </summary>
    public class KeyDefinitionsView : MobileAgentPortal.KeyDefinitions
    {
    }

    /// <summary>
    /// The IDENT of a parent coverage.
    /// </summary>
    public class ParentControl
    {
        public string IDENT { get; set; }
    }
}
