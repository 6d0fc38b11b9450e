/*
 * Plain data holder for one key definition row. Mostly strings, including DISPLAY_WEB,
 * DISPLAY_FIRST, AFFECT_RATES, DEFAULT_SET and IS_VARIANCE, which are kept as text and not bool.
 * KEY_NUM and DESC_NUM are shorts with the same names and types as in vw_pkdef.
 */
using Newtonsoft.Json;

namespace MobileAgentPortal
{
    public class KeyDefinitions
    {
        public string IDENT { get; set; }
        public string KD_KEY { get; set; }
        public string question_name { get; set; }
        public string KD_DEF { get; set; }
        public string KD_VALUE { get; set; }
        public string DISP_NAME { get; set; }
        public string CONTROL_TYPE { get; set; }
        public string ADD_BEN_VALUE { get; set; }
        public string DISPLAY_WEB { get; set; }
        public string DISPLAY_FIRST { get; set; }
        public string AFFECT_RATES { get; set; }
        public short DESC_NUM { get; set; }
        public string DEFAULT_SET { get; set; }
        public short KEY_NUM { get; set; }
        public string IS_VARIANCE { get; set; }

       
    }
}
