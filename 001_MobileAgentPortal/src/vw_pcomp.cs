/*
 * Plain data holder with 112 public properties in upper-case names and no logic. Most values are
 * strings or shorts. The non-nullable numeric properties hold 0, and the strings and byte arrays
 * hold null, until they are assigned. Several groups come as numbered runs of the same type; there
 * is no array, so code has to address each member by name.
 */
namespace MobileAgentPortal
{
    public class vw_pcomp
    {
        /// <summary>
        /// PRODUCT_ID, COVERAGE_ID and ISSUE_STATE are strings here, matching SelectBaseCoverageID,
        /// so rows of the two types compare by string equality.
        /// </summary>
        public string PRODUCT_ID { get; set; }
        public short COMPONENT_NUMBER { get; set; }
        /// <summary>
        /// END_DATE is an int, not a DateTime, so any date arrives as a plain number; MOD_DATE and
        /// MOD_TIME further down are ints too.
        /// </summary>
        public int END_DATE { get; set; }
        public string COVERAGE_ID { get; set; }
        public string COMPONENT_TYPE { get; set; }
        public string COVERAGE_DESC { get; set; }
        public string RIDER_BASIS { get; set; }
        /// <summary>
        /// MIN_ISSUE_AGE and MAX_ISSUE_AGE are shorts, so they hold values only from -32768 to
        /// 32767.
        /// </summary>
        public short MIN_ISSUE_AGE { get; set; }
        public short MAX_ISSUE_AGE { get; set; }
        /// <summary>
        /// Six numbered pairs follow: MIN_ISSUE_AMT1 to 6 and MAX_ISSUE_AMT1 to 6, all ints.
        /// </summary>
        public int MIN_ISSUE_AMT1 { get; set; }
        public int MIN_ISSUE_AMT2 { get; set; }
        public int MIN_ISSUE_AMT3 { get; set; }
        public int MIN_ISSUE_AMT4 { get; set; }
        public int MIN_ISSUE_AMT5 { get; set; }
        public int MIN_ISSUE_AMT6 { get; set; }
        public int MAX_ISSUE_AMT1 { get; set; }
        public int MAX_ISSUE_AMT2 { get; set; }
        public int MAX_ISSUE_AMT3 { get; set; }
        public int MAX_ISSUE_AMT4 { get; set; }
        public int MAX_ISSUE_AMT5 { get; set; }
        public int MAX_ISSUE_AMT6 { get; set; }
        public short PARENT_COMPONENT { get; set; }
        public string COMM_BASED_ON_DATE { get; set; }
        public string PREM_BASED_ON_DATE { get; set; }
        public short PC_RATING_RANK { get; set; }
        public short PC_PREMIUM_RANK { get; set; }
        public string NBC_SEGMENT_ID { get; set; }
        public string PYMNT_ACTIVATION { get; set; }
        public string BEN_ADD_RESTRICT { get; set; }
        public string RIDER_ROW_SOURCE { get; set; }
        public string INF_REQ_TABLE { get; set; }
        public string FORCE_RATINGS { get; set; }
        public string COMP_SUB_TYPE { get; set; }
        public string DEFLT_MULT_INS { get; set; }
        /// <summary>
        /// THRU_AGE1 to THRU_AGE6 are shorts, six of them, the same count as each issue amount run.
        /// </summary>
        public short THRU_AGE1 { get; set; }
        public short THRU_AGE2 { get; set; }
        public short THRU_AGE3 { get; set; }
        public short THRU_AGE4 { get; set; }
        public short THRU_AGE5 { get; set; }
        public short THRU_AGE6 { get; set; }
        public string MEDICAL_TABLE { get; set; }
        public string SEX_BASIS { get; set; }
        public string FACE_TYPE { get; set; }
        public string MANDATORY_FLAG { get; set; }
        public string DEFAULT_TYPE { get; set; }
        /// <summary>
        /// ABSOLUTE_VALUE is a decimal, so it keeps fractional digits exactly; APPLICATION_FEE
        /// further down is a decimal too.
        /// </summary>
        public decimal ABSOLUTE_VALUE { get; set; }
        public string POLICY_CURRENCY { get; set; }
        public short PERCENT_VALUE { get; set; }
        public short MAXIMUM_NUMBER { get; set; }
        public string MAX_NUM_LIMITATION { get; set; }
        /// <summary>
        /// CO_COMP1 to CO_COMP10 and EX_COMP1 to EX_COMP10 are two runs of ten shorts each.
        /// </summary>
        public short CO_COMP1 { get; set; }
        public short CO_COMP2 { get; set; }
        public short CO_COMP3 { get; set; }
        public short CO_COMP4 { get; set; }
        public short CO_COMP5 { get; set; }
        public short CO_COMP6 { get; set; }
        public short CO_COMP7 { get; set; }
        public short CO_COMP8 { get; set; }
        public short CO_COMP9 { get; set; }
        public short CO_COMP10 { get; set; }
        public short EX_COMP1 { get; set; }
        public short EX_COMP2 { get; set; }
        public short EX_COMP3 { get; set; }
        public short EX_COMP4 { get; set; }
        public short EX_COMP5 { get; set; }
        public short EX_COMP6 { get; set; }
        public short EX_COMP7 { get; set; }
        public short EX_COMP8 { get; set; }
        public short EX_COMP9 { get; set; }
        public short EX_COMP10 { get; set; }
        public string EXCLUDE_LIMITATION { get; set; }
        public string SEPARATE_DISC { get; set; }
        public short RATINGS_TABLE { get; set; }
        public string ULPRO_INDICATOR { get; set; }
        public string ISSUE_STATE { get; set; }
        public string STATE_EXCLUSION { get; set; }
        public string ADD_REQ_TABLE { get; set; }
        public string CHG_REQ_TABLE { get; set; }
        public string UNDR_METHOD { get; set; }
        public string UL_RIDER_FUND_ID { get; set; }
        public decimal APPLICATION_FEE { get; set; }
        public string NON_OR_RE_FUNDABLE { get; set; }
        public short MAX_ANNUITANTS { get; set; }
        public short MIN_ANNUITANTS { get; set; }
        public short MAX_PAYEES { get; set; }
        public short MIN_PAYEES { get; set; }
        public string VALUE_TYPE { get; set; }
        public string TOTAL_INFORCE_FLAG { get; set; }
        public short ALLOW_LEVEL { get; set; }
        public short DISALLOW_LEVEL { get; set; }
        public short MAX_LEVEL { get; set; }
        public string PRINT_ID_CARD_FLAG { get; set; }
        public string AUTO_ISSUE_ID { get; set; }
        public string ALLOW_AUTO_ISSUE { get; set; }
        public string APP_FEE_OVERIDE_SW { get; set; }
        public string COPY_EXT_KEY_FLAG { get; set; }
        public string INS_JNT_LMT_FLAG { get; set; }
        public string PP_RESTRICTIONS { get; set; }
        public string TAX_QUAL_CODE { get; set; }
        public short SUB_TYPE { get; set; }
        public string MOD_CODER { get; set; }
        public int MOD_DATE { get; set; }
        public int MOD_TIME { get; set; }
        /// <summary>
        /// COMP_UPD_COUNT and GWCMPAUX_UPD_COUNT are two separate int counters.
        /// </summary>
        public int COMP_UPD_COUNT { get; set; }
        /// <summary>
        /// COMP_KEY0 and ROW_COLUMN are raw byte arrays; they stay null until set, and this class
        /// does not interpret them.
        /// </summary>
        public byte[] COMP_KEY0 { get; set; }
        public byte[] ROW_COLUMN { get; set; }
        /// <summary>
        /// DISPLAY_NAME, CONTROL_TYPE, DISPLAY_FOR_INSURED, DISPLAY_FOR_SPOUSE and ATTACH_TO are
        /// strings, so any flag among them arrives as text.
        /// </summary>
        public string DISPLAY_NAME { get; set; }
        public string CONTROL_TYPE { get; set; }
        public string DISPLAY_FOR_INSURED { get; set; }
        public string DISPLAY_FOR_SPOUSE { get; set; }
        public string ATTACH_TO { get; set; }
        public int GWCMPAUX_UPD_COUNT { get; set; }
    }
}
