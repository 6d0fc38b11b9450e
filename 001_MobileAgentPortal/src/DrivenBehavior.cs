/*
 * Declares plain data classes holding product, state, question, screen, rating and version data as
 * auto-properties, with logic only in one constructor. The SQLite using directive is the only link
 * to storage, and no class carries mapping attributes, so under SQLite-net's default conventions
 * each class name would be its table name and each property name its column name, which makes
 * renaming either a schema change. Nullable<T> properties can hold NULL, while plain value-type
 * properties fall back to 0 or false when unset. Identifier columns don't share types across
 * classes: state_id is an int in some classes and a string in others.
 */
using System;
using SQLite;

namespace MobileAgentPortal
{
    /// <summary>
    /// state_id is a string here, while product_id and health_question_id are nullable ints. The
    /// display and required conditions are kept as raw strings beside a non-nullable hq_required
    /// flag that defaults to false.
    /// </summary>
    public class product_state_health_questions
    {
        public int id { get; set; }
        public Nullable<int> product_id { get; set; }
        public string state_id { get; set; }
        public Nullable<int> health_question_id { get; set; }
        public Nullable<int> question_order { get; set; }
        public string hq_display_condition { get; set; }
        public string hq_required_condition { get; set; }
        public bool hq_required { get; set; }
        public string mapping_object { get; set; }
        public string mapping_field { get; set; }
        public string PDF_Mapping { get; set; }
    }

    /// <summary>
    /// SEQ and IDX are shorts, limited to -32,768 through 32,767. CEXPUAX_KEY0 holds raw bytes, and
    /// the flag-like columns are strings, so they are compared as text.
    /// </summary>
    public class GWCEXPUAX
    {
        public string COVERAGE_ID { get; set; }
        public short SEQ { get; set; }
        public short IDX { get; set; }
        public string UWCLS_CODE { get; set; }
        public string UWCLS_DESC { get; set; }
        public string UWCLS_RATED { get; set; }
        public string UWCLS_DISP { get; set; }
        public string CONTROL_TYPE { get; set; }
        public byte[] CEXPUAX_KEY0 { get; set; }
    }

    /// <summary>
    /// const_value is always a string, so any numeric or boolean constant must be parsed by whoever
    /// reads it.
    /// </summary>
    public class config_constants
    {
        public int id { get; set; }
        public string const_key { get; set; }
        public string const_name { get; set; }
        public string const_value { get; set; }
    }

    /// <summary>
    /// benefit_amount is a non-nullable int, so an unset amount reads as 0 rather than null.
    /// </summary>
    public class upsell_config
    {
        public int id { get; set; }
        public string product_code { get; set; }
        public string upsell_product_code { get; set; }
        public int benefit_amount { get; set; }
        public string benefit_mode { get; set; }
    }

    public class gi_info_by_state
    {
        /// <summary>
        /// These defaults hold for any instance whose properties are not assigned afterwards. For
        /// example, new gi_info_by_state() requires a non-smoker and a valid weight and lets
        /// neither question be skipped; a loader that sets the properties after construction
        /// replaces these values.
        /// </summary>
        public gi_info_by_state()
        {
            gi_pref_require_nonSmoker = true;
            gi_pref_require_validWeight = true;
            allow_skip_smoker_q = false;
            allow_skip_weight_q = false;
        }
        /// <summary>
        /// This state_id is an int, unlike the string state_id in product_state_health_questions,
        /// product_state_outline_questions and kd_values, so joining them needs a conversion.
        /// </summary>
        public int state_id { get; set; }
        public bool gi_pref_require_nonSmoker { get; set; }
        public bool gi_pref_require_validWeight { get; set; }
        public bool allow_skip_smoker_q { get; set; }
        public bool allow_skip_weight_q { get; set; }
    }

    /// <summary>
    /// Heights and weights are shorts. Each row pairs a weight_min to weight_max range with a
    /// narrower-named weight_pref_min to weight_pref_max range for one height, and carries no
    /// gender column.
    /// </summary>
    public class t_ap_build_chart
    {
        public int id { get; set; }
        public short height { get; set; }
        public short weight_min { get; set; }
        public short weight_max { get; set; }
        public short weight_pref_min { get; set; }
        public short weight_pref_max { get; set; }
    }

    /// <summary>
    /// Same shape as product_state_health_questions without the mapping and PDF fields. The
    /// required flag is non-nullable, while question_order is nullable, so ordering code must place
    /// rows whose order is null.
    /// </summary>
    public class product_state_outline_questions
    {
        public int id { get; set; }
        public Nullable<int> product_id { get; set; }
        public string state_id { get; set; }
        public Nullable<int> outline_question_id { get; set; }
        public Nullable<int> question_order { get; set; }
        public string display_condition { get; set; }
        public string required_condition { get; set; }
        public bool required { get; set; }
    }

    /// <summary>
    /// SerializableAttribute lets serializers that check for it accept this type; it appears on
    /// only three classes here: this one, categories and products.
    /// </summary>
    [Serializable()]
    public class PCOMP_GWCMPAUX
    {
        public string PRODUCT_ID { get; set; }
        public string ACTION_IND { get; set; }
        public string AVAILABLE_WEB { get; set; }
        public string BAND { get; set; }
        public string SEX_CODE { get; set; }
        public string SEX_CODE_VARIANCE { get; set; }
        public string UWCLS { get; set; }
        public string UWCLS_VARIANCE { get; set; }
        public string AREA_ID { get; set; }
        public string AREA_ID_VARIANCE { get; set; }
        public string KDEF { get; set; }
        public string KDEF_VARIANCE { get; set; }
        public string IS_MODIFIER { get; set; }
        public string BAND_LIMITS { get; set; }
        public string AREA_ID_CONTROL { get; set; }
        public string AREA_ID_DISPLAY { get; set; }
        public string INCREMENT_USE { get; set; }
        public string UW_CLASS_USE { get; set; }
        /// <summary>
        /// COMPONENT_NUMBER is a short, while MIN_ISSUE_AMT_WEB and MAX_ISSUE_AMT_WEB below are
        /// ints and the issue-age limits are shorts.
        /// </summary>
        public short COMPONENT_NUMBER { get; set; }
        public string ISSUE_STATE { get; set; }
        public string TAX_QUAL_CODE { get; set; }
        public Nullable<short> SUB_TYPE { get; set; }
        /// <summary>
        /// END_DATE is a nullable int, not a DateTime, so date comparisons work on its numeric
        /// value.
        /// </summary>
        public Nullable<int> END_DATE { get; set; }
        public string DISPLAY_NAME { get; set; }
        public string CONTROL_TYPE { get; set; }
        public string DISPLAY_FOR_INSURED { get; set; }
        public string DISPLAY_FOR_SPOUSE { get; set; }
        public string ATTACH_TO { get; set; }
        public int MIN_ISSUE_AMT_WEB { get; set; }
        public int MAX_ISSUE_AMT_WEB { get; set; }
        public short MIN_ISSUE_AGE_WEB { get; set; }
        public short MAX_ISSUE_AGE_WEB { get; set; }
        public string ADD_BEN_VALUE { get; set; }
        /// <summary>
        /// VALUE_OF_BEN_UNIT defaults to 0 when unset, while APPLICATION_FEE is nullable, so a null
        /// fee is distinct from a zero fee.
        /// </summary>
        public decimal VALUE_OF_BEN_UNIT { get; set; }
        public string VALUE_TYPE { get; set; }
        public string COMBINE_PREMIUM_WITH { get; set; }
        public Nullable<short> DISPLAY_ORDER { get; set; }
        public string MODALIZED { get; set; }
        public string COVERAGE_ID { get; set; }
        public string COMPONENT_TYPE { get; set; }
        public string COVERAGE_DESC { get; set; }
        public string RIDER_BASIS { get; set; }
        public short MIN_ISSUE_AGE { get; set; }
        public short MAX_ISSUE_AGE { get; set; }
        public string FACE_TYPE { get; set; }
        public string MANDATORY_FLAG { get; set; }
        public string STATE_EXCLUSION { get; set; }
        public Nullable<decimal> APPLICATION_FEE { get; set; }
        public string KDEF_DISPLAY { get; set; }
        public string KDEF_MULTIPLE { get; set; }
        public string ZERO_PREMIUM_RIDER { get; set; }
        public string LINE_OF_BUS { get; set; }
    }

    /// <summary>
    /// GWKDFAUX_KEY0 holds raw bytes, KEY_NUM and DESC_NUM are shorts, and the display and default
    /// flags are strings, not bools.
    /// </summary>
    public class PKDEF_GWKDFAUX
    {
        public byte[] GWKDFAUX_KEY0 { get; set; }
        public string IDENT { get; set; }
        public string KDEF_TYPE { get; set; }
        public short KEY_NUM { get; set; }
        public short DESC_NUM { get; set; }
        public string DISP_NAME { get; set; }
        public string CONTROL_TYPE { get; set; }
        public string ADD_BEN_VALUE { get; set; }
        public string DISPLAY_WEB { get; set; }
        public string DISPLAY_FIRST { get; set; }
        public string KDEF_DESC { get; set; }
        public string AFFECT_RATES { get; set; }
        public string DEFAULT_SET { get; set; }
        public string IS_VARIANCE { get; set; }
    }

    /// <summary>
    /// Each row is one selectable value for a question; fieldval_order is nullable, and when rows
    /// are sorted with Comparer&lt;int?&gt;.Default, null orders come before 0.
    /// </summary>
    public class health_question_values
    {
        public int id { get; set; }
        public Nullable<int> health_question_id { get; set; }
        public string health_question_value { get; set; }
        public string health_question_text { get; set; }
        public Nullable<int> fieldval_order { get; set; }
    }

    /// <summary>
    /// Same shape as health_question_values, keyed by outline_question_id.
    /// </summary>
    public class outline_question_values
    {
        public int id { get; set; }
        public Nullable<int> outline_question_id { get; set; }
        public string outline_question_value { get; set; }
        public string outline_question_text { get; set; }
        public Nullable<int> fieldval_order { get; set; }
    }

    /// <summary>
    /// value, min_age and max_age are all nullable ints, so an age check must decide what a missing
    /// bound means; state is a string.
    /// </summary>
    public class benefit_values
    {
        public int id { get; set; }
        public string coverage_code { get; set; }
        public string state { get; set; }
        public Nullable<int> value { get; set; }
        public string display { get; set; }
        public Nullable<int> min_age { get; set; }
        public Nullable<int> max_age { get; set; }
        public string kdef_set { get; set; }
    }

    /// <summary>
    /// Same shape as benefit_add_values: one benefit_code paired with the benefit_code_to_set
    /// string.
    /// </summary>
    public class benefit_add_value_amounts
    {
        public int id { get; set; }
        public string benefit_code { get; set; }
        public string benefit_code_to_set { get; set; }
    }

    /// <summary>
    /// ID is an Int64, unlike the int id columns used elsewhere in this file.
    /// </summary>
    public class UpdateRelease
    {
        public Int64 ID { get; set; }
        public DateTime UpdateReleaseDate { get; set; }
    }

    /// <summary>
    /// Unlike t_ap_build_chart, rows are split by a gender string and carry no weight_pref range.
    /// </summary>
    public class t_ap_build_chart_cancer_elite
    {
        public int id { get; set; }
        public string gender { get; set; }
        public short height { get; set; }
        public short weight_min { get; set; }
        public short weight_max { get; set; }
    }

    public class benefit_add_values
    {
        public int id { get; set; }
        public string benefit_code { get; set; }
        public string benefit_code_to_set { get; set; }
    }

    /// <summary>
    /// ISSUE_DATE, MOD_DATE and MOD_TIME are ints rather than DateTime values, and REDEFINE_AREA,
    /// CONT_KEY0 and ROW_COLUMN hold raw bytes.
    /// </summary>
    public class PCONT
    {
        public string RECORD_TYPE { get; set; }
        public short RECORD_SEQ { get; set; }
        public string COVERAGE_ID { get; set; }
        public string TYPE_FLAG { get; set; }
        public string TYPE_FIELD { get; set; }
        public int ISSUE_DATE { get; set; }
        public string SEX_CODE { get; set; }
        public string CONTINUE_FLAG { get; set; }
        public string MOD_CODER { get; set; }
        public int MOD_DATE { get; set; }
        public int MOD_TIME { get; set; }
        public byte[] REDEFINE_AREA { get; set; }
        public int CONT_UPD_COUNT { get; set; }
        public byte[] CONT_KEY0 { get; set; }
        public byte[] ROW_COLUMN { get; set; }
    }

    /// <summary>
    /// Same shape as health_question_values, keyed by replacement_question_id.
    /// </summary>
    public class replacement_question_values
    {
        public int id { get; set; }
        public Nullable<int> replacement_question_id { get; set; }
        public string replacement_question_value { get; set; }
        public string replacement_question_text { get; set; }
        public Nullable<int> fieldval_order { get; set; }
    }

    /// <summary>
    /// Pairs an int id with a single DateTime, BuildDate.
    /// </summary>
    public class DBBuild
    {

        public int id { get; set; }

        public DateTime BuildDate { get; set; }

    }

    /// <summary>
    /// Same shape as health_question_values, keyed by disclosure_question_id.
    /// </summary>
    public class disclosure_question_values
    {
        public int id { get; set; }
        public Nullable<int> disclosure_question_id { get; set; }
        public string disclosure_question_value { get; set; }
        public string disclosure_question_text { get; set; }
        public Nullable<int> fieldval_order { get; set; }
    }

    /// <summary>
    /// Version is a string, so comparing versions as text misorders them: "10.0" sorts before "9.0"
    /// unless the string is parsed first.
    /// </summary>
    public class VersionRelease
    {
        public int id { get; set; }
        public string Version { get; set; }
        public DateTime VersionDate { get; set; } 
    }

    /// <summary>
    /// is_indent is a nullable bool, so null and false are separate states.
    /// </summary>
    public class disclosure_questions
    {
        public int id { get; set; }
        public string question_text { get; set; }
        public string control_type { get; set; }
        public Nullable<int> section_id { get; set; }
        public Nullable<bool> is_indent { get; set; }
    }
    /// <summary>
    /// Same value-list shape as health_question_values, keyed by uw_def_id.
    /// </summary>
    public class uw_definition_values
    {
        public int id { get; set; }
        public Nullable<int> uw_def_id { get; set; }
        public string uw_def_value { get; set; }
        public string uw_def_text { get; set; }
        public Nullable<int> fieldval_order { get; set; }
    }

    /// <summary>
    /// Has no int id; MigrationId is a string and Model holds raw bytes.
    /// </summary>
    public class __MigrationHistory
    {
        public string MigrationId { get; set; }
        public string ContextKey { get; set; }
        public byte[] Model { get; set; }
        public string ProductVersion { get; set; }
    }
    /// <summary>
    /// question_id is a non-nullable int here, unlike the nullable foreign ids of the other value
    /// classes. question_min_value, question_max_value and question_increment are nullable.
    /// </summary>
    public class quote_question_values
    {
        public int id { get; set; }
        public int question_id { get; set; }
        public string question_value { get; set; }
        public string question_text { get; set; }
        public Nullable<int> question_min_value { get; set; }
        public Nullable<int> question_max_value { get; set; }
        public Nullable<int> question_increment { get; set; }
        public Nullable<int> fieldval_order { get; set; }
    }

    [Serializable()]
    public class categories
    {
        /// <summary>
        /// Most switches here are nullable bools, so null is kept apart from false, while the calc,
        /// chart and layout settings are free-form strings.
        /// </summary>
        public int id { get; set; }
        public string category_name { get; set; }
        public Nullable<int> category_order { get; set; }
        public Nullable<bool> STP { get; set; }
        public string rate_table { get; set; }
        public string age_calc { get; set; }
        public Nullable<bool> policy_split { get; set; }
        public Nullable<bool> app_split { get; set; }
        public string quote_calc { get; set; }
        public Nullable<bool> beneficiaries { get; set; }
        public Nullable<bool> payor { get; set; }
        public Nullable<bool> owner { get; set; }
        public Nullable<bool> copy_riders { get; set; }
        public string copy_spouse { get; set; }
        public string built_chart { get; set; }
        public string quote_layout { get; set; }
    }

    /// <summary>
    /// Has no id property; kd_ident, kd_display and the string state_id are all text.
    /// </summary>
    public class kd_values
    {
        public string kd_ident { get; set; }
        public string kd_display { get; set; }
        public string state_id { get; set; } 
    }

    /// <summary>
    /// Same shape as health_question_values, keyed by authorization_question_id.
    /// </summary>
    public class authorization_question_values
    {
        public int id { get; set; }
        public Nullable<int> authorization_question_id { get; set; }
        public string authorization_question_value { get; set; }
        public string authorization_question_text { get; set; }
        public Nullable<int> fieldval_order { get; set; }
    }

    /// <summary>
    /// state_id and product_id are non-nullable ints, while the issue-amount, age and increment
    /// limits are nullable, so a missing limit reads as null, not 0.
    /// </summary>
    public class products_by_state
    {
        public int id { get; set; }
        public int state_id { get; set; }
        public int product_id { get; set; }
        public Nullable<int> min_issue_amt { get; set; }
        public Nullable<int> max_issue_amt { get; set; }
        public Nullable<int> min_age { get; set; }
        public Nullable<int> max_age { get; set; }
        public Nullable<int> increment { get; set; }
        public Nullable<bool> model { get; set; }
        public Nullable<bool> production { get; set; }
        public string market_code { get; set; }
        public string appl_form { get; set; }
        public string brochure { get; set; }
        public string outline_form { get; set; }
    }

    /// <summary>
    /// duplicate_spouse and duplicate_deps are non-nullable and default to false, while the style
    /// flags is_italic, is_bold and is_indent are nullable.
    /// </summary>
    public class health_questions
    {
        public int id { get; set; }
        public string question_text { get; set; }
        public string control_type { get; set; }
        public Nullable<int> section_id { get; set; }
        public string font_size { get; set; }
        public Nullable<bool> is_italic { get; set; }
        public Nullable<bool> is_bold { get; set; }
        public Nullable<bool> is_indent { get; set; }
        public bool duplicate_spouse { get; set; }
        public bool duplicate_deps { get; set; }
        public string valid_answer { get; set; }
        public string err_message { get; set; }
        public string PDF_mapping { get; set; }
        public Nullable<bool> is_replacement { get; set; }
        public string valid_condition { get; set; }
    }

    /// <summary>
    /// Same shape as quote_question_values.
    /// </summary>
    public class app_question_values
    {
        public int id { get; set; }
        public int question_id { get; set; }
        public string question_value { get; set; }
        public string question_text { get; set; }
        public Nullable<int> question_min_value { get; set; }
        public Nullable<int> question_max_value { get; set; }
        public Nullable<int> question_increment { get; set; }
        public Nullable<int> fieldval_order { get; set; }
    }

    /// <summary>
    /// Like health_questions it has a section_id and a control_type, plus benefit_code and the
    /// mapping_object and mapping_field strings.
    /// </summary>
    public class outline_questions
    {
        public int id { get; set; }
        public string question_text { get; set; }
        public string control_type { get; set; }
        public Nullable<int> section_id { get; set; }
        public string benefit_code { get; set; }
        public string mapping_object { get; set; }
        public string mapping_field { get; set; }
    }

    /// <summary>
    /// category_id, min_value, max_value and increment are all nullable ints.
    /// </summary>
    public class uw_definitions
    {
        public int id { get; set; }
        public Nullable<int> category_id { get; set; }
        public string display_name { get; set; }
        public string control_type { get; set; }
        public string validation_type { get; set; }
        public Nullable<int> min_value { get; set; }
        public Nullable<int> max_value { get; set; }
        public Nullable<int> increment { get; set; }
    }

    /// <summary>
    /// screen_id is a non-nullable int, so an unset value reads as 0.
    /// </summary>
    public class app_screen_sections
    {
        public int id { get; set; }
        public string description { get; set; }
        public int screen_id { get; set; }
        public string mapping_name_type { get; set; }
    }

    /// <summary>
    /// section_id is required as a non-nullable int, while order is nullable.
    /// </summary>
    public class app_questions
    {
        public int id { get; set; }
        public string question_name { get; set; }
        public string type { get; set; }
        public string control_type { get; set; }
        public Nullable<bool> encrypted { get; set; }
        public int section_id { get; set; }
        public Nullable<int> order { get; set; }
        public string display_name { get; set; }
        public string mapping_object { get; set; }
        public string mapping_field { get; set; }
    }

    /// <summary>
    /// EFFECTIVE_DATE is an int, not a DateTime; KEY_01 through KEY_04 are four separate string
    /// columns rather than a collection.
    /// </summary>
    public class PKVAR
    {
        public string IDENT { get; set; }
        public string SEGMENT_ID { get; set; }
        public string SEGMENT_TYPE { get; set; }
        public int EFFECTIVE_DATE { get; set; }
        public string VARIANCE_ID { get; set; }
        public string RATE_TYPE { get; set; }
        public string KEY_MODIFIER { get; set; }
        public string SEX_CODE { get; set; }
        public string UWCLS { get; set; }
        public string BAND { get; set; }
        public string STATE { get; set; }
        public string AREA_ID { get; set; }
        public string KEY_01 { get; set; }
        public string KEY_02 { get; set; }
        public string KEY_03 { get; set; }
        public string KEY_04 { get; set; }
    }

    /// <summary>
    /// mobile, web and repeat_for_products are nullable bools, so null is distinct from false.
    /// </summary>
    public class app_screens
    {
        public int id { get; set; }
        public string description { get; set; }
        public Nullable<bool> repeat_for_products { get; set; }
        public Nullable<bool> mobile { get; set; }
        public Nullable<bool> web { get; set; }
        public string html_file { get; set; }
    }

    /// <summary>
    /// Each rule comes as a pair: a non-nullable bool saying whether a condition applies and a
    /// string holding that condition, for display and for required.
    /// </summary>
    public class category_questions
    {
        public int id { get; set; }
        public Nullable<int> category_id { get; set; }
        public Nullable<int> question_id { get; set; }
        public Nullable<int> question_order { get; set; }
        public bool question_is_condition_display { get; set; }
        public string question_condition_display { get; set; }
        public bool question_is_condition_required { get; set; }
        public string question_condition_required { get; set; }
        public bool question_is_required { get; set; }
    }

    /// <summary>
    /// BASE_RATE_GUAR_MNS is a short and APPROVAL_DATE an int; KEY_DEFINTION_ID is spelled as
    /// shown.
    /// </summary>
    public class PKSTA
    {
        public string RECORD_TYPE { get; set; }
        public string KEY_DEFINTION_ID { get; set; }
        public string SEGMENT_ID { get; set; }
        public string SEGMENT_TYPE { get; set; }
        public int EFFECTIVE_DATE { get; set; }
        public string VARIANCE_ID { get; set; }
        public string STATE_CODE { get; set; }
        public short BASE_RATE_GUAR_MNS { get; set; }
        public int APPROVAL_DATE { get; set; }
    }

    /// <summary>
    /// encrypted is a nullable bool; validation_type is a free-form string.
    /// </summary>
    public class quote_questions
    {
        public int id { get; set; }
        public string question_name { get; set; }
        public string type { get; set; }
        public string control_type { get; set; }
        public Nullable<bool> encrypted { get; set; }
        public string validation_type { get; set; }
    }

    /// <summary>
    /// product_code_exclusions is a single string, not a list, so any splitting is left to the
    /// reader.
    /// </summary>
    public class category_quote_info
    {
        public int id { get; set; }
        public int category_id { get; set; }
        public int quote_question_id { get; set; }
        public string display_name { get; set; }
        public string product_code_exclusions { get; set; }
        public string display_condition { get; set; }
    }

    [Serializable()]
    public class products
    {
        /// <summary>
        /// category_id and category_order are non-nullable ints, while product_order is nullable.
        /// </summary>
        public int id { get; set; }
        public string product_code { get; set; }
        public string marketing_name { get; set; }
        public string company_code { get; set; }
        public int category_id { get; set; }
        public Nullable<int> product_order { get; set; }
        public string product_type { get; set; }
        public string lob { get; set; }
        public string build_chart { get; set; }
        public int category_order { get; set; }
    }

    /// <summary>
    /// screen_section_is_condition_display is a nullable bool paired with the condition string it
    /// enables.
    /// </summary>
    public class category_screen_sections
    {
        public int id { get; set; }
        public Nullable<int> category_id { get; set; }
        public Nullable<int> screen_section_id { get; set; }
        public Nullable<int> screen_section_order { get; set; }
        public Nullable<bool> screen_section_is_condition_display { get; set; }
        public string screen_section_condition_display { get; set; }
    }

    /// <summary>
    /// Every column except id is nullable, including screen_order and the is_condition flag.
    /// </summary>
    public class category_screens
    {
        public int id { get; set; }
        public Nullable<int> category_id { get; set; }
        public Nullable<int> screen_id { get; set; }
        public Nullable<int> screen_order { get; set; }
        public Nullable<bool> is_condition { get; set; }
    }

}
