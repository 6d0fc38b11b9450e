/*
 * Plain data holder with 39 public properties in upper-case names and no logic. It shares IDENT,
 * KEY_NUM, DESC_NUM, DISP_NAME and CONTROL_TYPE with KeyDefinitions, with the same names and
 * types.
 */
namespace MobileAgentPortal
{
    public class vw_pkdef
    {
        public string IDENT { get; set; }
        public string KDEF_TYPE { get; set; }
        public short KEY_NUM { get; set; }
        public short DESC_NUM { get; set; }
        public string BUSINESS_LINE { get; set; }
        public short NUM_KEY_ELEMENTS { get; set; }
        /// <summary>
        /// NUM_KEY_SELECT runs from _1 to _25, all shorts, declared as _1 followed by _25 down to
        /// _2, so the order in the source does not follow the numeric suffix.
        /// </summary>
        public short NUM_KEY_SELECT_1 { get; set; }
        public short NUM_KEY_SELECT_25 { get; set; }
        public short NUM_KEY_SELECT_24 { get; set; }
        public short NUM_KEY_SELECT_23 { get; set; }
        public short NUM_KEY_SELECT_22 { get; set; }
        public short NUM_KEY_SELECT_21 { get; set; }
        public short NUM_KEY_SELECT_20 { get; set; }
        public short NUM_KEY_SELECT_19 { get; set; }
        public short NUM_KEY_SELECT_18 { get; set; }
        public short NUM_KEY_SELECT_17 { get; set; }
        public short NUM_KEY_SELECT_16 { get; set; }
        public short NUM_KEY_SELECT_15 { get; set; }
        public short NUM_KEY_SELECT_14 { get; set; }
        public short NUM_KEY_SELECT_13 { get; set; }
        public short NUM_KEY_SELECT_12 { get; set; }
        public short NUM_KEY_SELECT_11 { get; set; }
        public short NUM_KEY_SELECT_10 { get; set; }
        public short NUM_KEY_SELECT_9 { get; set; }
        public short NUM_KEY_SELECT_8 { get; set; }
        public short NUM_KEY_SELECT_7 { get; set; }
        public short NUM_KEY_SELECT_6 { get; set; }
        public short NUM_KEY_SELECT_5 { get; set; }
        public short NUM_KEY_SELECT_4 { get; set; }
        public short NUM_KEY_SELECT_3 { get; set; }
        public short NUM_KEY_SELECT_2 { get; set; }
        public string KDEF_DESC { get; set; }
        /// <summary>
        /// KDEF_UPD_COUNT and GWKDFAUX_UPD_COUNT are separate ints, and KDEF_KEY0, ROW_COLUMN and
        /// GWKDFAUX_KEY0 are byte arrays that stay null until set.
        /// </summary>
        public int KDEF_UPD_COUNT { get; set; }
        public byte[] KDEF_KEY0 { get; set; }
        public byte[] ROW_COLUMN { get; set; }
        public string DISP_NAME { get; set; }
        public string CONTROL_TYPE { get; set; }
        public int GWKDFAUX_UPD_COUNT { get; set; }
        public byte[] GWKDFAUX_KEY0 { get; set; }
    }
}
