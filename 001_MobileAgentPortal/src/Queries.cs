/*
 * Builds SQL command text for product, coverage, rate, key-definition, question-screen and
 * saved-policy lookups, and returns each query as a string for other code to run; nothing here
 * opens a connection or executes a command. Many methods read the shared static flag
 * isSqliteContext at call time and return either a SQLite text (trim, substr, ||, strftime, no row
 * limit) or a SQL Server text (rtrim, +, GetDate, TOP 1). Values bind to the positional '?'
 * markers in the order they appear, so callers must supply them in that order for whichever text
 * was returned. Some methods paste caller-supplied table names or filter fragments straight into
 * the SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MobileAgentPortal
{
    /// <summary>
    /// A static holder for query builders and the one dialect flag; it keeps no other state, so
    /// each method's result depends only on its arguments, that flag and, for a few methods, the
    /// current date.
    /// </summary>
    public static class Queries
    {
        /// <summary>
        /// Defaults to true. It is static and writable, so setting it switches the dialect for
        /// every later call from any caller, and each method reads it only when called. The SQLite
        /// texts use trim, which strips spaces at both ends, while the Server texts use rtrim,
        /// which strips only trailing spaces. A column value with leading blanks can therefore
        /// match a bound value in one dialect and fail in the other.
        /// </summary>
        public static bool isSqliteContext = true; //To know if sql is for real SqlServer or SQLite, RULES!!!! SqlServer has "as data" at the end! You cannot have "as data" in the middle

        /// <summary>
        /// Lists outline questions for one product in one state, ordered by question_order. Bind
        /// four values: product, state, product, state. A row keyed to the given state is taken
        /// directly. A row keyed '@@' is kept only when no row for that product and state has the
        /// same question_order, so a state row replaces the '@@' row at that position. Example:
        /// '@@' rows at orders 1 and 2 plus a state row at order 2 return the '@@' question at 1
        /// and the state question at 2.
        /// </summary>
        public static string OOCData_SQL()
        {
            //OOC Stuff
            StringBuilder output = new StringBuilder();
            output.Append("select oq.id, oq.question_text, oq.control_type ");
            output.Append(", oq.section_id, oq.benefit_code ");
            output.Append(", psoq.product_id, psoq.display_condition, oq.mapping_object, oq.mapping_field ");
            output.Append("from product_state_outline_questions psoq join outline_questions oq on psoq.outline_question_id = oq.id ");
            output.Append("WHERE psoq.product_id = ? ");
            // The <> '' test drops questions with empty text, and because NULL <> '' is never true
            // in SQL, questions whose text is NULL are dropped as well.
            output.Append("AND oq.question_text <> '' ");
            output.Append("AND(psoq.state_id = ? ");
            output.Append("or(psoq.state_id = '@@' AND NOT EXISTS(SELECT * ");
            output.Append("FROM product_state_outline_questions psoq2 ");
            output.Append("WHERE psoq2.question_order = psoq.question_order ");
            output.Append("AND psoq2.product_id = ? ");
            output.Append("AND psoq2.state_id = ?))) ");
            output.Append("ORDER BY psoq.question_order ");
            return output.ToString();
        }

        /// <summary>
        /// Returns kd_ident and kd_display pairs for one ident, bound as ident, state, ident,
        /// state. Unlike the question lookups, the '@@' fallback works per ident and not per
        /// position. If any row exists for that ident in the given state, every '@@' row for it is
        /// excluded; otherwise all '@@' rows are returned. There is no ORDER BY, so the row order
        /// is whatever the engine yields.
        /// </summary>
        public static string kdvalues_SQL()
        {
            StringBuilder kd_values_Builder = new StringBuilder();


            kd_values_Builder.Append("select k.kd_ident, k.kd_display ");
            kd_values_Builder.Append("from kd_values k ");
            kd_values_Builder.Append("WHERE k.kd_ident = ? ");
            kd_values_Builder.Append("AND(k.state_id = ? ");
            kd_values_Builder.Append("or(k.state_id = '@@' AND NOT EXISTS(SELECT * ");
            kd_values_Builder.Append("FROM kd_values k2 ");
            kd_values_Builder.Append("WHERE k2.kd_ident = ? ");
            kd_values_Builder.Append("AND k2.state_id = ?))) ");

            return kd_values_Builder.ToString();
        }

        /// <summary>
        /// Tests whether an area id lies inside the range of non-zero AREA_ID values for a segment.
        /// A match returns one row holding SEGMENT_ID; no match returns no rows. Bind segment id,
        /// state, seq and sex code, then the area id twice for the two HAVING bounds. Example: rows
        /// with AREA_ID 3, 5 and 9 give MIN 3 and MAX 9, so 4 passes even though no row has 4,
        /// while 10 fails. rate_table is pasted in as the table name.
        /// </summary>
        public static string IsValidAreaID_SQL(string rate_table)
        {
            StringBuilder bandTableQuery = new StringBuilder();

            if (isSqliteContext)
            {
                bandTableQuery.Append("SELECT SEGMENT_ID AS data");
                bandTableQuery.Append(" FROM ");
                bandTableQuery.Append(rate_table);
                bandTableQuery.Append(" KR");
                // Rows with AREA_ID 0 are removed before grouping, so a zero area never lowers the
                // MIN used by the range test.
                bandTableQuery.Append(" WHERE trim(SEGMENT_ID) = ? AND SEGT_TYPE = 'PR' AND KR.STATE = ?  AND KR.SEQ = ? AND KR.SEX_CODE = ? AND KR.AREA_ID <> 0");
                bandTableQuery.Append("  group by SEGMENT_ID having ? >= MIN(KR.AREA_ID) and ? <=  MAX(KR.AREA_ID) ");
                return bandTableQuery.ToString();
            }

            bandTableQuery.Append("SELECT SEGMENT_ID AS data");
            bandTableQuery.Append(" FROM ");
            bandTableQuery.Append(rate_table);
            bandTableQuery.Append(" KR");
            bandTableQuery.Append(" WHERE rtrim(SEGMENT_ID) = ? AND SEGT_TYPE = 'PR' AND KR.STATE = ?  AND KR.SEQ = ? AND KR.SEX_CODE = ? AND KR.AREA_ID <> 0");
            bandTableQuery.Append("  group by SEGMENT_ID having ? >= MIN(KR.AREA_ID) and ? <=  MAX(KR.AREA_ID) ");
            return bandTableQuery.ToString();
        }

        /// <summary>
        /// Lists the distinct non-zero area ids of 'PR' rows for a segment, state and seq, bound in
        /// that order. The ids come highest first, so the first row holds the largest. Unlike
        /// IsValidAreaID_SQL, there is no sex-code condition.
        /// </summary>
        public static string GetAreaIDs_SQL(string rate_table)
        {
            StringBuilder bandTableQuery = new StringBuilder();

            if (isSqliteContext)
            {
                bandTableQuery.Append("SELECT distinct KR.AREA_ID as data");
                bandTableQuery.Append(" FROM ");
                bandTableQuery.Append(rate_table);
                bandTableQuery.Append(" KR");

                bandTableQuery.Append(" WHERE trim(SEGMENT_ID) = ? AND SEGT_TYPE = 'PR'");
                bandTableQuery.Append(" AND KR.STATE = ?  AND KR.SEQ = ? AND KR.AREA_ID <> 0");
                bandTableQuery.Append(" ORDER BY AREA_ID DESC");
                return bandTableQuery.ToString();
            }
            bandTableQuery.Append("SELECT distinct KR.AREA_ID as data");
            bandTableQuery.Append(" FROM ");
            bandTableQuery.Append(rate_table);
            bandTableQuery.Append(" KR");

            bandTableQuery.Append(" WHERE rtrim(SEGMENT_ID) = ? AND SEGT_TYPE = 'PR'");
            bandTableQuery.Append(" AND KR.STATE = ?  AND KR.SEQ = ? AND KR.AREA_ID <> 0");
            bandTableQuery.Append(" ORDER BY AREA_ID DESC");
            return bandTableQuery.ToString();
        }

        /// <summary>
        /// Has the same shape and parameter order as GetAreaIDs_SQL, but reads rows whose SEGT_TYPE
        /// is 'MF' instead of 'PR'.
        /// </summary>
        public static string GetMFAreaIDs_SQL(string rate_table)
        {
            StringBuilder bandTableQuery = new StringBuilder();

            if (isSqliteContext)
            {
                bandTableQuery.Append("SELECT distinct KR.AREA_ID as data");
                bandTableQuery.Append(" FROM ");
                bandTableQuery.Append(rate_table);
                bandTableQuery.Append(" KR");

                bandTableQuery.Append(" WHERE trim(SEGMENT_ID) = ? AND SEGT_TYPE = 'MF'");
                bandTableQuery.Append(" AND KR.STATE = ?  AND KR.SEQ = ? AND KR.AREA_ID <> 0");
                bandTableQuery.Append(" ORDER BY AREA_ID DESC");
                return bandTableQuery.ToString();
            }
            bandTableQuery.Append("SELECT distinct KR.AREA_ID as data");
            bandTableQuery.Append(" FROM ");
            bandTableQuery.Append(rate_table);
            bandTableQuery.Append(" KR");

            bandTableQuery.Append(" WHERE rtrim(SEGMENT_ID) = ? AND SEGT_TYPE = 'MF'");
            bandTableQuery.Append(" AND KR.STATE = ?  AND KR.SEQ = ? AND KR.AREA_ID <> 0");
            bandTableQuery.Append(" ORDER BY AREA_ID DESC");
            return bandTableQuery.ToString();
        }


        /// <summary>
        /// Returns one row holding the name when a user table with the bound name exists, and no
        /// rows otherwise. The SQLite text reads the sqlite_master catalog; the Server text reads
        /// sys.objects, where type 'U' marks user tables. The match is on the bare table name, with
        /// no schema part.
        /// </summary>
        public static string TableExists_SQL()
        {
            StringBuilder tableExistsQuery = new StringBuilder();


            if (isSqliteContext)
            {
                tableExistsQuery.Append("SELECT name FROM sqlite_master ");
                tableExistsQuery.Append("WHERE type='table' ");
                tableExistsQuery.Append("AND name = ? ");
                return tableExistsQuery.ToString();
            }
            else
            {
                tableExistsQuery.Append("SELECT name FROM sys.objects ");
                tableExistsQuery.Append("WHERE TYPE='U' ");
                tableExistsQuery.Append("AND name = ? ");
                return tableExistsQuery.ToString();
            }
        }

        /// <summary>
        /// Looks up rate_table for a coverage id, joining PCOMP_GWCMPAUX to products by product
        /// code and then to categories; rows whose product or category has no match drop out of the
        /// inner joins. There is no dialect branch, because rtrim and bracketed identifiers are
        /// accepted by both SQLite and SQL Server, so one text serves both.
        /// </summary>
        public static string RateTable_SQL()
        {

            StringBuilder rateTableQuery = new StringBuilder();
            rateTableQuery.Append("SELECT rate_table as data FROM [PCOMP_GWCMPAUX] pcomp ");
            rateTableQuery.Append("inner join ");
            rateTableQuery.Append("products p on pcomp.PRODUCT_ID = p.product_code ");
            rateTableQuery.Append("inner join categories c ");
            rateTableQuery.Append("on p.category_id = c.ID ");
            rateTableQuery.Append("WHERE rtrim(COVERAGE_ID) = ? ");
            return rateTableQuery.ToString();
        }

        /// <summary>
        /// Returns band_limits for a coverage only when its band flag is 'Y'; a coverage whose flag
        /// is anything else yields no rows. Only the coverage id is bound.
        /// </summary>
        public static string band_limits_SQL()
        {
            StringBuilder bandTableQuery = new StringBuilder();
            if (isSqliteContext)
            {
                bandTableQuery.Append("SELECT band_limits as data FROM pcomp_gwcmpaux WHERE trim(COVERAGE_ID) = ? and band = 'Y'");
                return bandTableQuery.ToString();
            }
            bandTableQuery.Append("SELECT band_limits as data FROM pcomp_gwcmpaux WHERE rtrim(COVERAGE_ID) = ? and band = 'Y'");
            return bandTableQuery.ToString();
        }


        /// <summary>
        /// Returns SEGT_ID from PCOVRSGT for a coverage id and seq, bound in that order. The trim
        /// is applied in the select list as well as in the filter, so the value comes back without
        /// trailing padding in both dialects.
        /// </summary>
        public static string SEGT_ID_SQL()
        {
            StringBuilder segt_id_query = new StringBuilder();
            if (isSqliteContext)
            {
                segt_id_query.Append("SELECT  trim(SEGT_ID)  as data FROM PCOVRSGT WHERE trim(COVERAGE_ID) = ? AND SEQ = ?");
                return segt_id_query.ToString();
            }
            segt_id_query.Append("SELECT  rtrim(SEGT_ID)  as data FROM PCOVRSGT WHERE rtrim(COVERAGE_ID) = ? AND SEQ = ?");
            return segt_id_query.ToString();
        }

        /*
         * Added KEY_DEF_DHCP_MULTIPLE_KNUMS for Definitions that have to many KeyDefintions rows with the same KD_DEF but different KEY_NUM, it is hard to be assuming the KEY_NUM = 1
         */
        public static string KEY_DEF_DHCP()
        {

            // Finds DESC_NUM for an ident and a description among key_num 1 'KD' rows, bound as
            // ident then description. Because of the OR, a row flagged DEFAULT_SET 'Y' matches
            // whatever description is bound. The result can therefore hold both the exact match
            // and the default row, and with no ORDER BY their order is not fixed. DESC_NUM is cast
            // to CHAR and aliased data, as in the other single-value lookups here.
            StringBuilder key_def_query = new StringBuilder();
            if (isSqliteContext)
            {
                key_def_query.Append("SELECT CAST(DESC_NUM AS CHAR) as data FROM PKDEF_GWKDFAUX WHERE trim(IDENT) = ?  AND KDEF_TYPE = 'KD' AND key_num = 1 AND (trim(KDEF_DESC) = ? OR DEFAULT_SET = 'Y')");
                return key_def_query.ToString();
            }

            key_def_query.Append("SELECT CAST(DESC_NUM AS CHAR) as data FROM PKDEF_GWKDFAUX WHERE rtrim(IDENT) = ?  AND KDEF_TYPE = 'KD' AND key_num = 1 AND (rtrim(KDEF_DESC) = ? OR DEFAULT_SET = 'Y')");
            return key_def_query.ToString();
        }

        /// <summary>
        /// Binds key_num instead of fixing it at 1 and drops the DEFAULT_SET alternative, so only
        /// an exact description match returns a row. Bind ident, key_num, then description.
        /// </summary>
        public static string KEY_DEF_DHCP_MULTIPLE_KNUMS()
        {
            StringBuilder key_def_query = new StringBuilder();
            if (isSqliteContext)
            {
                key_def_query.Append("SELECT CAST(DESC_NUM AS CHAR) as data FROM PKDEF_GWKDFAUX WHERE trim(IDENT) = ?  AND KDEF_TYPE = 'KD' AND key_num = ? AND trim(KDEF_DESC) = ? ");
                return key_def_query.ToString();
            }

            key_def_query.Append("SELECT CAST(DESC_NUM AS CHAR) as data FROM PKDEF_GWKDFAUX WHERE rtrim(IDENT) = ?  AND KDEF_TYPE = 'KD' AND key_num = ? AND rtrim(KDEF_DESC) = ? ");
            return key_def_query.ToString();
        }

        /// <summary>
        /// The reverse of KEY_DEF_DHCP: given an ident and a DESC_NUM, bound in that order, it
        /// returns the trimmed description from key_num 1 'KD' rows.
        /// </summary>
        public static string KEY_DEF_DESC()
        {

            StringBuilder key_def_query = new StringBuilder();
            if (isSqliteContext)
            {
                key_def_query.Append("SELECT trim(KDEF_DESC) as data FROM PKDEF_GWKDFAUX WHERE trim(IDENT) = ?  AND KDEF_TYPE = 'KD' AND key_num = 1 AND DESC_NUM = ? ");
                return key_def_query.ToString();
            }

            key_def_query.Append("SELECT rtrim(KDEF_DESC) as data FROM PKDEF_GWKDFAUX WHERE rtrim(IDENT) = ?  AND KDEF_TYPE = 'KD' AND key_num = 1 AND DESC_NUM = ? ");
            return key_def_query.ToString();
        }

        /// <summary>
        /// Counts the key_num 1 'KD' descriptions for an ident and returns the count as text, so
        /// the result is '0' rather than an empty set when none exist. There is no dialect branch,
        /// and IDENT is compared untrimmed; in SQLite a padded column value matches only an equally
        /// padded argument. KEY_NUM is compared with the string '1'.
        /// </summary>
        public static string KEY_DEF()
        {
            StringBuilder key_def_query = new StringBuilder();

            key_def_query.Append("SELECT  CAST(COUNT(DESC_NUM) as CHAR) as data FROM PKDEF_GWKDFAUX WHERE  IDENT = ? AND KDEF_TYPE = 'KD' AND KEY_NUM = '1'");
            return key_def_query.ToString();
        }

        /// <summary>
        /// Builds a rate lookup that scales KR.RATE by (first ? / second ?) times the third ? and
        /// returns it as text. In the SQLite text, the segment pattern is the fourth value cut to
        /// the length of the fifth, followed by the sixth value and '%'. Example: 'ABCDEF', 'ABC'
        /// and 'X' give the pattern 'ABCX%'. The remaining SQLite binds are state, seq, key value
        /// and band. filter is raw SQL placed after 'RECORD_SEQ=1 ' and directly before 'ORDER BY',
        /// so a non-empty filter must begin with AND and end with a space.
        /// </summary>
        public static string Quote_Option1_SQL(string rate_table, string filter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                // When both division operands are bound as integers, both engines truncate, so 5 /
                // 2 gives 2, not 2.5. With RATE 1.2, operands 1000 and 100 and factor 1, the value
                // is 1.2 * 10 * 1 = 12.
                output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) like substr(?,1, length(?)) || ? || '%' AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? ");
                output.Append(" AND KR.KEY_01_THRU_25 =? and KR.BAND = ? AND KR.RECORD_SEQ=1 ");
                output.Append(filter);
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
                return output.ToString();
            }

            // In the Server text, the segment condition is written as three LIKE alternatives
            // joined by OR inside parentheses, followed by the same state, seq, key, band and
            // record conditions as the SQLite text.
            output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE (rtrim(SEGMENT_ID) like substr(?, 1, length(?)) OR  rtrim(SEGMENT_ID)");
            output.Append(" like substring(4Param, 1, length(5Param)) + ? OR rtrim(SEGMENT_ID)");
            output.Append("like substring(4Param, 1, length(5Param)) + '%') AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? ");
            output.Append(" AND KR.KEY_01_THRU_25 =? and KR.BAND = ? AND KR.RECORD_SEQ=1 ");
            output.Append(filter);
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return output.ToString();
        }

        /// <summary>
        /// Works like Quote_Option1_SQL, but the KEY_01_THRU_25 condition is removed, so key
        /// matching comes entirely from KDefResultFilter, which is appended right after filter. The
        /// two fragments go in before 'ORDER BY' with no separator, so each non-empty one must
        /// begin with AND and end with a space. After the segment pattern, the SQLite text binds
        /// state, seq and band.
        /// </summary>
        public static string Quote_Option1_SQL_MultKDefs(string rate_table, string filter, string KDefResultFilter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) like substr(?,1, length(?)) || ? || '%' AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? ");
                output.Append(" and KR.BAND = ? AND KR.RECORD_SEQ=1 ");
                output.Append(filter);
                output.Append(KDefResultFilter);
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE (rtrim(SEGMENT_ID) like substr(?, 1, length(?)) OR  rtrim(SEGMENT_ID)");
            output.Append(" like substring(4Param, 1, length(5Param)) + ? OR rtrim(SEGMENT_ID)");
            output.Append("like substring(4Param, 1, length(5Param)) + '%') AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? ");
            output.Append("AND KR.BAND = ? ");
            output.Append(filter);
            output.Append(KDefResultFilter);
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return output.ToString();
        }

        /// <summary>
        /// The Option 1 lookup without a band condition and without a filter argument. The SQLite
        /// text binds nine values: three multipliers, the three segment-pattern values, state, seq
        /// and key value.
        /// </summary>
        public static string Quote_Option1_NoBand_SQL(string rate_table)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) like substr(?,1, length(?)) || ? || '%' AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? ");
                output.Append(" AND KR.KEY_01_THRU_25 =? AND KR.RECORD_SEQ=1 ");
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE (rtrim(SEGMENT_ID) like substring(?, 1, length(?)) OR  rtrim(SEGMENT_ID)");
            output.Append(" like substring(4Param, 1, length(5Param)) + ? OR rtrim(SEGMENT_ID)");
            output.Append("like substring(4Param, 1, length(5Param)) + '%') AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? ");
            output.Append(" AND KR.KEY_01_THRU_25 =? AND KR.RECORD_SEQ=1 ");
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return output.ToString();
        }

        /// <summary>
        /// Reads a fixed ten-character slice of SEGT_DATA from 'PR' PSEGT rows, left-trims it and
        /// returns it as text. The SQLite text binds six values in two groups of prefix source,
        /// length source and suffix. SEGMENT_ID must equal prefix + ' ' + suffix or start with it.
        /// Example: 'ABCDEF', 'ABC' and 'Z' build 'ABC Z', which matches both 'ABC Z' and 'ABC Z1'.
        /// Because LIKE is used, a '%' or '_' inside a bound value acts as a wildcard.
        /// </summary>
        public static string Mode_Rule_SQL1()
        {
            string queryToReturn = string.Empty;
            if (isSqliteContext)
            {
                queryToReturn = "SELECT LTRIM(CAST(SUBSTr(SEGT_DATA, 76, 10) AS CHAR)) as data  FROM PSEGT WHERE SEGT_TYPE = 'PR' AND (SEGMENT_ID like  substr(?, 1, length(?)) || ' ' || ? OR SEGMENT_ID like substr(?, 1, length(?)) || ' ' || ?|| '%')";
            }
            else
            {
                queryToReturn = "select LTRIM(CAST(SUBSTR(SEGT_DATA, 76, 10) AS CHAR)) as data FROM PSEGT WHERE SEGT_TYPE = 'PR' AND (trim(SEGMENT_ID) like SUBSTR(?, 1, len(?)) + ' ' + ? OR  trim(SEGMENT_ID) like SUBSTR(4Param, 1, len(5Param)) + ' ' + 6Param + '%')";
            }
            return queryToReturn;
        }

        /// <summary>
        /// Reads the same SEGT_DATA slice but matches by prefix only: the SQLite text binds the
        /// prefix source and the length source, and any SEGMENT_ID that starts with the cut prefix
        /// qualifies. Several rows can come back, and no ORDER BY decides which comes first.
        /// </summary>
        public static string Mode_Rule_SQL2()
        {
            StringBuilder modeRuleQuery = new StringBuilder();
            if (isSqliteContext)
            {
                modeRuleQuery.Append("SELECT LTRIM(CAST(SUBSTr(SEGT_DATA, 76, 10) AS CHAR)) as data  FROM PSEGT WHERE SEGT_TYPE = 'PR' AND trim(SEGMENT_ID) like  substr(?, 1, length(?)) || '%'");
                return modeRuleQuery.ToString();
            }

            modeRuleQuery.Append("SELECT LTRIM(CAST(SUBSTR(SEGT_DATA, 76, 10) AS CHAR)) as data  FROM PSEGT WHERE SEGT_TYPE = 'PR' AND (rtrim(SEGMENT_ID) like  SUBSTR(?, 1, len(?)) OR rtrim(SEGMENT_ID) like  SUBSTRING(1Param, 1, len(2Param)) + '%')");
            return modeRuleQuery.ToString();
        }

        /// <summary>
        /// mode is pasted into the select list as SQL text rather than bound, so it must name a
        /// PMODE column or a valid expression. The chosen value is returned as text for a form
        /// number and a mode rule, bound in that order.
        /// </summary>
        public static string Factor_SQL(string mode)
        {
            StringBuilder modeRuleQuery = new StringBuilder();
            if (isSqliteContext)
            {
                modeRuleQuery.Append("SELECT CAST(" + mode + " as CHAR) as data FROM PMODE WHERE trim(FORM_NUMBER) = ? AND trim(MODE_RULE) = ?");
                return modeRuleQuery.ToString();
            }

            modeRuleQuery.Append("SELECT CAST(" + mode + " as CHAR) as data FROM PMODE WHERE rtrim(FORM_NUMBER) = ? AND rtrim(MODE_RULE) = ?");
            return modeRuleQuery.ToString();
        }

        /// <summary>
        /// Works like Option 1, but the SQLite segment pattern is just the cut prefix followed by
        /// '%', with no middle value, and KEY_01_THRU_25 is trimmed before it is compared. The
        /// SQLite text binds three multipliers, prefix source, length source, state, seq, key and
        /// band. filter follows the same rule as in Option 1: begin with AND and end with a space.
        /// </summary>
        public static string Quote_Option2_SQL(string rate_table, string filter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) like substr(?,1, length(?)) ||'%' AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? ");
                output.Append(" AND trim(KR.KEY_01_THRU_25) =? and KR.BAND = ? AND KR.RECORD_SEQ=1 ");
                output.Append(filter);
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE (rtrim(SEGMENT_ID) like substr(?, 1, length(?)) OR  rtrim(SEGMENT_ID)");
            output.Append("like substring(4Param, 1, length(5Param)) + '%') AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? ");
            output.Append(" AND rtrim(KR.KEY_01_THRU_25) =? and KR.BAND = ? AND KR.RECORD_SEQ=1 ");
            output.Append(filter);
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return output.ToString();
        }

        /// <summary>
        /// The Option 2 lookup without the key condition; KDefResultFilter supplies key matching
        /// after filter. In the SQLite text, ORDER BY has its own leading space, so the last
        /// fragment is separated even without a trailing space. filter still needs one before
        /// KDefResultFilter.
        /// </summary>
        public static string Quote_Option2_SQL_MultKdefs(string rate_table, string filter, string KDefResultFilter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) like substr(?,1, length(?)) ||'%' AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? ");
                output.Append(" AND KR.BAND = ? AND KR.RECORD_SEQ=1 ");
                output.Append(filter);
                output.Append(KDefResultFilter);
                output.Append(" ORDER BY KR.SEQ, KR.RECORD_SEQ");

                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE (rtrim(SEGMENT_ID) like substring(?, 1, length(?)) OR  rtrim(SEGMENT_ID)");
            output.Append("like substring(4Param, 1, length(5Param)) + '%') AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? ");
            output.Append(" and KR.BAND = ? AND KR.RECORD_SEQ=1 ");
            output.Append(filter);
            output.Append(KDefResultFilter);
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return output.ToString();
        }

        /// <summary>
        /// The Option 2 lookup without band or filter. The SQLite text binds three multipliers,
        /// prefix source, length source, state, seq and key.
        /// </summary>
        public static string Quote_Option2_NoBand_SQL(string rate_table)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) like substr(?,1, length(?)) ||'%' AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
                output.Append(" AND trim(KR.KEY_01_THRU_25) =? ");
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE * (? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE (rtrim(SEGMENT_ID) like substring(?, 1, length(?)) OR  rtrim(SEGMENT_ID)");
            output.Append("like substring(4Param, 1, length(5Param)) + '%') AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
            output.Append(" AND rtrim(KR.KEY_01_THRU_25) =? ");
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return output.ToString();
        }

        /// <summary>
        /// An exact-segment variant: SEGMENT_ID must equal the bound value and STATE is fixed to
        /// '@@', so no state is bound. Binds are three multipliers, segment, seq, key and band,
        /// followed by filter.
        /// </summary>
        public static string Quote_Option3_SQL(string rate_table, string filter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE *( ? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = '@@' AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
                output.Append(" AND trim(KR.KEY_01_THRU_25) =? and KR.BAND = ? ");
                output.Append(filter);
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE *( ? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = '@@' AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
            output.Append(" AND rtrim(KR.KEY_01_THRU_25) =? and KR.BAND = ? ");
            output.Append(filter);
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return output.ToString();
        }

        /// <summary>
        /// The Option 3 lookup without the key condition; key matching comes from KDefResultFilter,
        /// which is appended after filter. Binds are three multipliers, segment, seq and band.
        /// </summary>
        public static string Quote_Option3_SQL_MultKDefs(string rate_table, string filter, string KDefResultFilter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE *( ? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = '@@' AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
                output.Append(" and KR.BAND = ? ");
                output.Append(filter);
                output.Append(KDefResultFilter);
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE *( ? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = '@@' AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
            output.Append(" and KR.BAND = ? ");
            output.Append(filter);
            output.Append(KDefResultFilter);
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return output.ToString();
        }

        /// <summary>
        /// Has no key condition and takes no key fragment, so every key row for the segment and seq
        /// comes back. Ordering by KEY_01_THRU_25 last keeps rows for the same seq in key order.
        /// Binds are three multipliers, segment, seq and band, followed by filter.
        /// </summary>
        public static string Quote_Option3_NoKdef_SQL(string rate_table, string filter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE *( ? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = '@@' AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
                output.Append(" AND KR.BAND = ? ");
                output.Append(filter);
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ,KR.KEY_01_THRU_25");
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE *( ? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = '@@' AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
            output.Append(" AND KR.BAND = ? ");
            output.Append(filter);
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ,KR.KEY_01_THRU_25");
            return output.ToString();
        }

        /// <summary>
        /// Identical to Quote_Option3_NoKdef_SQL except that STATE is bound right after the segment
        /// instead of being fixed to '@@'. This moves the seq and band binds one place later.
        /// </summary>
        public static string Quote_Option3_NoKdef_SQL_With_state(string rate_table, string filter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE *( ? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
                output.Append(" AND KR.BAND = ? ");
                output.Append(filter);
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ,KR.KEY_01_THRU_25");
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE *( ? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = ? AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
            output.Append(" AND KR.BAND = ? ");
            output.Append(filter);
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ,KR.KEY_01_THRU_25");
            return output.ToString();
        }

        /// <summary>
        /// The Option 3 lookup for '@@' rows without band or filter. Binds are three multipliers,
        /// segment, seq and trimmed key value.
        /// </summary>
        public static string Quote_Option3_NoBand_SQL(string rate_table)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE *( ? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = '@@' AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
                output.Append(" AND trim(KR.KEY_01_THRU_25) =? ");
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE *( ? / ?) * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = '@@' AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
            output.Append(" AND rtrim(KR.KEY_01_THRU_25) =? ");
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return output.ToString();
        }

        /// <summary>
        /// Multiplies the rate by the first ? and divides by the second, with no third factor.
        /// Evaluation runs left to right, so RATE 3 with 10 and 4 gives 30 / 4, which is 7.5 when
        /// RATE is real and 7 when every operand is an integer. Tables whose names start with
        /// 'PAAGERAT' use another column set (VALUE_INFO, COVERAGE_ID, TYPE_CODE) with no state
        /// condition. A null rate_table makes StartsWith throw.
        /// </summary>
        public static string Quote_Option5_SQL(string rate_table, string bandfilter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                if (rate_table.StartsWith("PAAGERAT"))
                {
                    // Rewrites the band filter's column name sex_code to sex for this table.
                    // Replace is ordinal and case-sensitive, so 'SEX_CODE' in the filter is left
                    // unchanged.
                    output.Append("SELECT  CAST((VALUE_INFO * ? / ?) as CHAR) as data FROM " + rate_table + " WHERE trim( COVERAGE_ID) =? AND TYPE_CODE = 'PR' AND SEQ = ? AND RECORD_SEQ=1 " + bandfilter.Replace("sex_code","sex"));
                }
                else
                {
                    // STATE in (?, '@@') with ORDER BY STATE DESC puts a state-specific row before
                    // the '@@' row when the state code starts with an uppercase letter, because
                    // '@' sorts below 'A' to 'Z' in binary comparison; for example, 'TX' comes
                    // before '@@'. The SQLite text returns every match in that order, while the
                    // Server text keeps only TOP 1. Binds are two multipliers, segment, state and
                    // seq.
                    output.Append("SELECT  CAST((KR.RATE * ? / ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE in (? , '@@') AND KR.SEQ = ? AND KR.RECORD_SEQ=1 " + bandfilter + " ORDER BY STATE DESC");
                }
                return output.ToString();
            }

            if (rate_table.StartsWith("PAAGERAT"))
            {
                output.Append("SELECT TOP 1 CAST((VALUE_INFO * ? / ?) as CHAR) as data FROM " + rate_table + " WHERE rtrim( COVERAGE_ID) =? AND TYPE_CODE = 'PR' AND SEQ = ? AND RECORD_SEQ=1 " + bandfilter.Replace("sex_code", "sex"));
            }
            else
            {
                output.Append("SELECT TOP 1 CAST((KR.RATE * ? / ?) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE in (? , '@@') AND KR.SEQ = ? AND KR.RECORD_SEQ=1 " + bandfilter + " ORDER BY STATE DESC");
            }

            return output.ToString();
        }

        /// <summary>
        /// The same VALUE_INFO lookup as the PAAGERAT branch of Quote_Option5_SQL, but for any
        /// rate_table and without renaming sex_code. Binds are two multipliers, coverage id and
        /// seq. filter is appended last, after a trailing space, so it should begin with AND.
        /// </summary>
        public static string Quote_OptionLife_SQL(string rate_table, string filter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((VALUE_INFO * ? / ?) as CHAR) as data FROM " + rate_table + " WHERE trim( COVERAGE_ID) =? AND TYPE_CODE = 'PR' AND SEQ = ? AND RECORD_SEQ=1 " + filter);
                return output.ToString();
            }

            output.Append("SELECT  CAST((VALUE_INFO * ? / ?) as CHAR) as data FROM " + rate_table + " WHERE rtrim( COVERAGE_ID) =? AND TYPE_CODE = 'PR' AND SEQ = ? AND RECORD_SEQ=1 " + filter);
            return output.ToString();
        }

        /// <summary>
        /// A single-factor variant: RATE times one bound value, with an exact segment, a bound
        /// state and a trimmed key. There is no SEQ condition, so rows for every seq come back,
        /// ordered by SEQ. Binds are factor, segment, state and key.
        /// </summary>
        public static string Quote_Option6_SQL(string rate_table)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = ? ");
                output.Append(" AND trim(KR.KEY_01_THRU_25) =? AND KR.RECORD_SEQ=1 ");
                output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE * ?) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = ? ");
            output.Append(" AND rtrim(KR.KEY_01_THRU_25) =? AND KR.RECORD_SEQ=1 ");
            output.Append("ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return output.ToString();
        }

        /// <summary>
        /// Marked Obsolete, so any use raises a compiler warning. It returns the Option 5 rate
        /// ratio for '@@' rows with bandfilter appended. Binds are two multipliers, segment and
        /// seq.
        /// </summary>
        [Obsolete]
        public static string Mode_Rule_SQL(string rate_table, string bandfilter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE * ? / ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = '@@' AND KR.SEQ = ? AND KR.RECORD_SEQ=1 " + bandfilter );
                return output.ToString();
            }

            output.Append("SELECT  CAST((KR.RATE * ? / ?) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE = '@@' AND KR.SEQ = ? AND KR.RECORD_SEQ=1 " + bandfilter);
            return output.ToString();
        }

        /// <summary>
        /// Lists substitution SEGT_IDs for a coverage and seq whose ISSUE_DATE is today or earlier,
        /// skipping 'BASE'. TYPE_FIELD must equal the bound type or be empty, so rows with an empty
        /// type match any type. ISSUE_DATE is read as eight digits, and digits 1 to 4, 5 to 6 and 7
        /// to 8 are joined with '-' before the comparison. SQLite's date('now') uses UTC, while
        /// GetDate uses the server's local clock. Binds are coverage, type and seq.
        /// </summary>
        public static string Substitution_SEGT_ID_SQL()
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT trim(SEGT_ID)  as data FROM PSUBSSEG WHERE trim(COVERAGE_ID) = ? AND (TYPE_FIELD = ? OR TYPE_FIELD = '') AND SEQ = ? AND trim(SEGT_ID) != 'BASE' AND strftime('%Y-%m-%d',substr(ISSUE_DATE,1,4)||'-'||substr(ISSUE_DATE,5,2)||'-'||substr(ISSUE_DATE,7,2)) <= date('now')");
                return output.ToString();
            }

            output.Append("SELECT rtrim(SEGT_ID)  as data FROM PSUBSSEG WHERE rtrim(COVERAGE_ID) = ? AND (TYPE_FIELD = ? OR TYPE_FIELD = '')  AND SEQ = ?  AND rtrim(SEGT_ID) != 'BASE' AND  Convert(varchar(10),substring(Convert(varchar(8),ISSUE_DATE),1,4) + '-' + substring(Convert(varchar(8),ISSUE_DATE),5,2) + '-' +  substring(Convert(varchar(8),ISSUE_DATE),7,2)) <= GetDate()");
            return output.ToString();
        }

        /// <summary>
        /// Returns VALUE_OF_BEN_UNIT as text under the alias group, and VALUE_TYPE as id, for one
        /// coverage. The alias group is bracketed because GROUP is an SQL keyword. The Server text
        /// keeps TOP 1; the SQLite text returns every match.
        /// </summary>
        public static string VALUE_OF_BEN_UNIT_SQL()
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT CAST( VALUE_OF_BEN_UNIT as CHAR) as [group] , VALUE_TYPE as id FROM pcomp_gwcmpaux  WHERE trim(COVERAGE_ID) = ? ");
                
                return output.ToString();
            }
            output.Append("SELECT TOP 1 CAST( VALUE_OF_BEN_UNIT as CHAR) as [group] , VALUE_TYPE as id FROM pcomp_gwcmpaux  WHERE rtrim(COVERAGE_ID) = ?");
            return output.ToString();
        }

        public static string SEX_CODE_SQL()
        {
            StringBuilder output = new StringBuilder();
            // Folds today's date into an integer as year times 10000 plus month times 100 plus
            // day, so month 3 and day 7 add 307 and the number ends in 0307. It is written into
            // the SQL text, so the query holds the local date of the moment it was built and
            // compares it numerically with end_date.
            int dateValue = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            if (isSqliteContext)
            {
                // Returns the coverage id when its sex_code flag is 'Y', the issue state is the
                // bound one or '@@', and end_date is after today; an empty result means there is
                // no such active flagged row. Binds are coverage, then state. Only the SQLite text
                // orders state rows ahead of '@@' rows.
                output.Append("SELECT COVERAGE_ID as data FROM pcomp_gwcmpaux WHERE trim(COVERAGE_ID) = ? and issue_state in (?,'@@') and sex_code = 'Y' ");
                output.Append(" and end_date > " + dateValue.ToString());
                output.Append(" order by ISSUE_STATE DESC ");
                
                return output.ToString();
            }
            output.Append("SELECT COVERAGE_ID as data FROM pcomp_gwcmpaux WHERE rtrim(COVERAGE_ID) = ? and issue_state in (?,'@@') and sex_code = 'Y' ");
            output.Append(" and end_date > " + dateValue.ToString());
            return output.ToString();
        }

        /// <summary>
        /// Returns VALUE_OF_BEN_UNIT as text for a coverage id and a product id, both trimmed on
        /// the column side and bound in that order, with no state or date condition.
        /// </summary>
        public static string VALUE_OF_BEN_UNIT_Option2_SQL()
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT CAST( VALUE_OF_BEN_UNIT as CHAR) as data FROM pcomp_gwcmpaux WHERE trim(COVERAGE_ID) = ? and trim(product_id) = ?");
                return output.ToString();
            }

            output.Append("SELECT CAST( VALUE_OF_BEN_UNIT as CHAR) as data FROM pcomp_gwcmpaux WHERE rtrim(COVERAGE_ID) = ? and rtrim(product_id) = ?");
            return output.ToString();
        }

        /// <summary>
        /// Reads the raw rate as text for record 1 of a segment, seq and trimmed key, bound in that
        /// order. There is no segment-type or state condition, so rows from every state can match.
        /// </summary>
        public static string KDEF_VARIANCE_SQL(string rate_table)
        {
            StringBuilder bandTableQuery = new StringBuilder();
            if (isSqliteContext)
            {
                bandTableQuery.Append("SELECT CAST(KR.RATE AS CHAR) as data  FROM ");
                bandTableQuery.Append(rate_table);
                bandTableQuery.Append(" KR  WHERE trim(SEGMENT_ID) = ?  AND RECORD_SEQ = 1 AND SEQ =? AND trim(KR.KEY_01_THRU_25) =?");
                return bandTableQuery.ToString();
            }
            bandTableQuery.Append("SELECT CAST(KR.RATE AS CHAR) as data  FROM ");
            bandTableQuery.Append(rate_table);
            bandTableQuery.Append(" KR  WHERE rtrim(SEGMENT_ID) = ?  AND RECORD_SEQ = 1 AND SEQ =? AND rtrim(KR.KEY_01_THRU_25) =?");
            return bandTableQuery.ToString();
        }

        /// <summary>
        /// Reads the rate for a segment, a variance id and a seq. iter_filter is appended last,
        /// after a trailing space, so it should begin with AND; an empty string leaves the text
        /// complete.
        /// </summary>
        public static string VARIANCE_SQL_FROM_VARIANCE_ID(string rate_table,string iter_filter)
        {
            StringBuilder bandTableQuery = new StringBuilder();
            if (isSqliteContext)
            {
                bandTableQuery.Append("SELECT CAST(KR.RATE AS CHAR) as data  FROM ");
                bandTableQuery.Append(rate_table);
                bandTableQuery.Append(" KR  WHERE trim(SEGMENT_ID) = ? AND VARIANCE_ID = ? AND RECORD_SEQ = 1 AND SEQ =? ");
                bandTableQuery.Append(iter_filter);
                return bandTableQuery.ToString();
            }
            bandTableQuery.Append("SELECT CAST(KR.RATE AS CHAR) as data  FROM ");
            bandTableQuery.Append(rate_table);
            bandTableQuery.Append(" KR  WHERE rtrim(SEGMENT_ID) = ? AND VARIANCE_ID = ? AND RECORD_SEQ = 1 AND SEQ =? ");
            bandTableQuery.Append(iter_filter); return bandTableQuery.ToString();
        }

        /// <summary>
        /// Reads the rate for a segment, seq, UWCLS value and trimmed state, bound in that order,
        /// for 'PR' record 1 rows, ordered by seq.
        /// </summary>
        public static string UWFactor_RATE_SQL(string rate_table)
        {
            StringBuilder bandTableQuery = new StringBuilder();

            if (isSqliteContext)
            {
                bandTableQuery.Append("SELECT CAST(KR.RATE AS CHAR) as data  FROM ");
                bandTableQuery.Append(rate_table);
                bandTableQuery.Append(" KR  WHERE trim(SEGMENT_ID) = ?  AND SEGT_TYPE = 'PR' AND KR.SEQ = ? AND KR.RECORD_SEQ = 1 AND KR.UWCLS = ? AND trim(KR.STATE) = ? ORDER BY KR.SEQ, KR.RECORD_SEQ");
                return bandTableQuery.ToString();
            }

            bandTableQuery.Append("SELECT CAST(KR.RATE AS CHAR) as data  FROM ");
            bandTableQuery.Append(rate_table);
            bandTableQuery.Append(" KR  WHERE rtrim(SEGMENT_ID) = ?  AND SEGT_TYPE = 'PR' AND KR.SEQ = ? AND KR.RECORD_SEQ = 1 AND KR.UWCLS = ? AND rtrim(KR.STATE) = ? ORDER BY KR.SEQ, KR.RECORD_SEQ");
            return bandTableQuery.ToString();
        }

        /// <summary>
        /// Returns every column of t_ap_build_chart rows whose height equals the bound value; both
        /// dialects use the same text.
        /// </summary>
        public static string ap_build_chart_Height_SQL()
        {
            return "SELECT * FROM t_ap_build_chart WHERE height = ?";
        }


        /// <summary>
        /// Reads the four rule columns for a state by mapping the bound state_cd to ids through
        /// states. If several state ids share the code, each row appears, ordered by id.
        /// </summary>
        public static string state_gi_rules_SQL()
        {
            return "SELECT state_id, gi_pref_require_nonSmoker, gi_pref_require_validWeight, allow_skip_smoker_q, allow_skip_weight_q FROM gi_info_by_state WHERE state_id IN (SELECT id FROM states WHERE state_cd = ? ) ORDER BY id";
        }

        /// <summary>
        /// The exact-area partner of IsValidAreaID_SQL, with the same first five binds: segment,
        /// state, seq, sex code and area id. It returns the rate for that single area instead of a
        /// range test.
        /// </summary>
        public static string baseplanrate_SQL(string rate_table)
        {
            StringBuilder bandTableQuery = new StringBuilder();

            if (isSqliteContext) { 
            bandTableQuery.Append("SELECT CAST(KR.RATE AS CHAR) as data FROM ");
            bandTableQuery.Append(rate_table);
            bandTableQuery.Append(" KR WHERE trim(SEGMENT_ID) = ? AND SEGT_TYPE = 'PR' AND KR.STATE = ?  AND KR.SEQ = ? AND KR.SEX_CODE = ? AND KR.AREA_ID = ?");
                return bandTableQuery.ToString();
            }

            bandTableQuery.Append("SELECT CAST(KR.RATE AS CHAR) as data FROM ");
            bandTableQuery.Append(rate_table);
            bandTableQuery.Append(" KR WHERE rtrim(SEGMENT_ID) = ? AND SEGT_TYPE = 'PR' AND KR.STATE = ?  AND KR.SEQ = ? AND KR.SEX_CODE = ? AND KR.AREA_ID = ?");
            return bandTableQuery.ToString();
        }

        /// <summary>
        /// Returns the coverage row for a coverage id, product and state, bound in that order,
        /// falling back to '@@' rows; only rows whose end_date is after today's yyyymmdd value
        /// qualify. ORDER BY ISSUE_STATE DESC places a state row ahead of '@@' for codes that start
        /// with a letter. The Server text keeps that first row with TOP 1, while the SQLite text
        /// returns all. applyBandFilter adds band = 'Y' before the ORDER BY.
        /// </summary>
        public static string pcomp_gwcmpaux_Option2_SQL(bool applyBandFilter=false)
        {
            StringBuilder query1 = new StringBuilder();

            int dateValue = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            if (isSqliteContext)
            {
                query1.Append("SELECT * FROM pcomp_gwcmpaux WHERE trim(COVERAGE_ID) = ? and trim(product_id) = ? and issue_state in (?,'@@')");
                query1.Append(" and end_date > " + dateValue.ToString());
                if (applyBandFilter)
                {
                    query1.Append(" and band = 'Y' ");
                }
                query1.Append(" order by ISSUE_STATE DESC ");
                return query1.ToString();
            }
            query1.Append("SELECT TOP 1 * FROM pcomp_gwcmpaux WHERE rtrim(COVERAGE_ID) = ? and rtrim(product_id) = ? and issue_state in (?,'@@')");
            query1.Append(" and end_date > " + dateValue.ToString());
            if (applyBandFilter)
            {
                query1.Append(" and band = 'Y' ");
            }
            query1.Append(" order by ISSUE_STATE DESC");

            return query1.ToString();
        }

        /// <summary>
        /// Works like pcomp_gwcmpaux_Option2_SQL but is keyed on a trimmed add_ben_value instead of
        /// the coverage id, and has no band option. Binds are add_ben_value, product and state.
        /// </summary>
        public static string pcomp_gwcmpaux_addbenvalue_SQL()
        {
            StringBuilder query1 = new StringBuilder();
            int dateValue = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            if (isSqliteContext)
            {
                query1.Append("SELECT * FROM pcomp_gwcmpaux WHERE trim(add_ben_value) = ? and trim(product_id) = ? and issue_state in (?,'@@')");
                query1.Append(" and end_date > " + dateValue.ToString());
                query1.Append(" order by ISSUE_STATE DESC ");
                return query1.ToString();
            }

            query1.Append("SELECT TOP 1 * FROM pcomp_gwcmpaux WHERE rtrim(add_ben_value) = ? and rtrim(product_id) = ? and issue_state in (?,'@@')");
            query1.Append(" and end_date > " + dateValue.ToString());
            query1.Append(" order by ISSUE_STATE DESC");
            return query1.ToString();
        }

        /// <summary>
        /// Returns all columns for a product, a state or '@@', and a coverage id. COVERAGE_ID is
        /// compared untrimmed, and no end-date condition or ordering applies, so both the state row
        /// and the '@@' row can come back in either order. Binds are product, state and coverage
        /// id.
        /// </summary>
        public static string GetCoverageIdInfo()
        {
            StringBuilder query1 = new StringBuilder();

            if (isSqliteContext)
            {
                query1.Append("select  * FROM [PCOMP_GWCMPAUX] where trim(product_id) = ? and ISSUE_STATE  in (?, '@@')  and COVERAGE_ID = ? ");
                return query1.ToString();
            }
            query1.Append("select  * FROM [PCOMP_GWCMPAUX] where rtrim(product_id) = ? and ISSUE_STATE  in (?, '@@')  and COVERAGE_ID = ? ");

            return query1.ToString();
        }

        /// <summary>
        /// add_ben_value is matched with LIKE, so wildcards in the bound value take effect.
        /// issue_state in (?) holds a single value, so unlike the other coverage lookups here, no
        /// '@@' row is considered. Binds are add_ben_value pattern, product and state;
        /// applyBandFilter adds band = 'Y'.
        /// </summary>
        public static string pcomp_gwcmpaux_by_add_ben_value_SQL(bool applyBandFilter = false)
        {
            StringBuilder query1 = new StringBuilder();
            int dateValue = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            if (isSqliteContext)
            {
                query1.Append("SELECT * FROM pcomp_gwcmpaux WHERE add_ben_value like ? and trim(product_id) = ? and issue_state in (?)");
                query1.Append(" and end_date > " + dateValue.ToString());
                if (applyBandFilter)
                {
                    query1.Append(" and band = 'Y' ");
                }
                query1.Append(" order by ISSUE_STATE DESC ");

                return query1.ToString();
            }
            query1.Append("SELECT TOP 1 * FROM pcomp_gwcmpaux WHERE add_ben_value like ? and rtrim(product_id) = ? and issue_state in (?)");
            query1.Append(" and end_date > " + dateValue.ToString());
            
            if (applyBandFilter)
            {
                query1.Append(" and band = 'Y' ");
            }
            query1.Append(" order by ISSUE_STATE DESC");
            return query1.ToString();
        }

        /// <summary>
        /// Marked Obsolete. It has a single text that uses trim and selects web-available rows for
        /// a product and a state or '@@', where the bound age lies between the web issue ages
        /// inclusive.
        /// </summary>
        [Obsolete]
        public static string pcomp_gwcmpaux_Option3_SQL()//Needs view case
        {
            StringBuilder output = new StringBuilder();
            output.Append("select  * FROM [PCOMP_GWCMPAUX] where trim(product_id) = ? and ISSUE_STATE  in (?, '@@')  and ? between min_issue_age_web and max_issue_age_web and available_web = 'Y'");
            return output.ToString();
        }

        /// <summary>
        /// Marked Obsolete. Returns web-available rows for a product and a state or '@@', sorted by
        /// display order and then component number; binds are product and state.
        /// </summary>
        [Obsolete]
        public static string pcomp_gwcmpaux_Option4_SQL()//Needs view case
        {
            StringBuilder output = new StringBuilder();
            output.Append("select * FROM [PCOMP_GWCMPAUX] where trim(product_id) = ? and ISSUE_STATE in (?, '@@')  and available_web = 'Y' ");
            output.Append("  order by DISPLAY_ORDER, COMPONENT_NUMBER");
            return output.ToString();
        }

        /// <summary>
        /// Lists the components to show for a product in a state, merging state rows with '@@'
        /// rows. Twelve values bind in this order: product, state, product, product, state,
        /// end-date cutoff, product, state, end-date cutoff, PSTATCOM ident, age, end-date cutoff.
        /// DISTINCT over the listed columns removes rows that are identical in all of them. The
        /// Server text rtrims COVERAGE_ID in the output; the SQLite text returns it as stored.
        /// </summary>
        public static string pcomp_gwcmpaux_sql()
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("select distinct PRODUCT_ID, ISSUE_STATE,	AVAILABLE_WEB,	BAND,	SEX_CODE, SEX_CODE_VARIANCE, UWCLS, UWCLS_VARIANCE, AREA_ID, AREA_ID_VARIANCE, KDEF, KDEF_VARIANCE, IS_MODIFIER, BAND_LIMITS, AREA_ID_CONTROL, AREA_ID_DISPLAY, INCREMENT_USE,UW_CLASS_USE, COMPONENT_NUMBER, TAX_QUAL_CODE, SUB_TYPE,  DISPLAY_NAME, CONTROL_TYPE, DISPLAY_FOR_INSURED, DISPLAY_FOR_SPOUSE, ATTACH_TO, MIN_ISSUE_AMT_WEB,MAX_ISSUE_AMT_WEB, MIN_ISSUE_AGE_WEB, MAX_ISSUE_AGE_WEB, ADD_BEN_VALUE, VALUE_OF_BEN_UNIT, VALUE_TYPE, COMBINE_PREMIUM_WITH, DISPLAY_ORDER, MODALIZED, COVERAGE_ID,COMPONENT_TYPE, COVERAGE_DESC, RIDER_BASIS, MIN_ISSUE_AGE, MAX_ISSUE_AGE, FACE_TYPE, MANDATORY_FLAG, STATE_EXCLUSION, APPLICATION_FEE, KDEF_DISPLAY, KDEF_MULTIPLE, LINE_OF_BUS,END_DATE ");
                // The inner set holds every row for the product in the state, plus '@@' rows whose
                // coverage_desc is not among the state's rows with END_DATE after the cutoff, so
                // an expired state row does not hide the '@@' row. Under SQL NOT IN rules, a NULL
                // coverage_desc returned by the subquery makes the test unknown and drops every
                // '@@' row.
                output.Append(" FROM (SELECT P.* FROM[PCOMP_GWCMPAUX] P WHERE trim(product_id) = ? and trim(ISSUE_STATE) = ? union all select P.* FROM[PCOMP_GWCMPAUX] P WHERE trim(product_id) = ? and ISSUE_STATE = '@@' and coverage_desc not in (SELECT P.coverage_desc FROM[PCOMP_GWCMPAUX] P WHERE trim(product_id) = ? and trim(ISSUE_STATE) = ?  AND END_DATE > ? ) ");
                // A '@@' row is also dropped when its component_number is used by an unexpired
                // state row, so a state row replaces the '@@' row by matching either the
                // description or the component number.
                output.Append("  and component_number not in (SELECT P.component_number FROM[PCOMP_GWCMPAUX] P WHERE trim(product_id) = ? and trim(ISSUE_STATE) = ?  AND END_DATE > ?))  B ");
                // The final filter keeps rows that are web-available, have a non-empty
                // display_name, have END_DATE after the cutoff, and either have ATTACH_TO starting
                // with 'K' or have the age within the web issue ages. The CASE gives 0, and so
                // removes the row, for a '@@' row listed in PSTATCOM under the bound ident and the
                // same component. State rows are never removed by it, because it also requires
                // ISSUE_STATE '@@'.
                output.Append(" where available_web = 'Y' and display_name != '' AND 1 =  (case when exists (select 1 from PSTATCOM PS WHERE PS.COMPONENT_NUMBER = B.COMPONENT_NUMBER AND  trim(PS.PRODUCT_ID) = B.PRODUCT_ID and trim(PS.IDENT) = ? and B.ISSUE_STATE='@@')  then 0 else 1 end) AND(ATTACH_TO LIKE 'K%' OR ? BETWEEN MIN_ISSUE_AGE_WEB AND MAX_ISSUE_AGE_WEB) AND END_DATE > ? order by DISPLAY_ORDER, COMPONENT_NUMBER,END_DATE");

                return output.ToString();
            }
            output.Append("select distinct PRODUCT_ID, ISSUE_STATE,	AVAILABLE_WEB,	BAND,	SEX_CODE, SEX_CODE_VARIANCE, UWCLS, UWCLS_VARIANCE, AREA_ID, AREA_ID_VARIANCE, KDEF, KDEF_VARIANCE, IS_MODIFIER, BAND_LIMITS, AREA_ID_CONTROL, AREA_ID_DISPLAY, INCREMENT_USE,UW_CLASS_USE, COMPONENT_NUMBER, TAX_QUAL_CODE, SUB_TYPE,  DISPLAY_NAME, CONTROL_TYPE, DISPLAY_FOR_INSURED, DISPLAY_FOR_SPOUSE, ATTACH_TO, MIN_ISSUE_AMT_WEB,MAX_ISSUE_AMT_WEB, MIN_ISSUE_AGE_WEB, MAX_ISSUE_AGE_WEB, ADD_BEN_VALUE, VALUE_OF_BEN_UNIT, VALUE_TYPE, COMBINE_PREMIUM_WITH, DISPLAY_ORDER, MODALIZED, rtrim(COVERAGE_ID) as COVERAGE_ID,COMPONENT_TYPE, COVERAGE_DESC, RIDER_BASIS, MIN_ISSUE_AGE, MAX_ISSUE_AGE, FACE_TYPE, MANDATORY_FLAG, STATE_EXCLUSION, APPLICATION_FEE, KDEF_DISPLAY, KDEF_MULTIPLE, LINE_OF_BUS,END_DATE  ");
            output.Append(" FROM (SELECT P.* FROM[PCOMP_GWCMPAUX] P WHERE rtrim(product_id) = ? and rtrim(ISSUE_STATE) = ? union all select P.* FROM[PCOMP_GWCMPAUX] P WHERE rtrim(product_id) = ? and ISSUE_STATE = '@@' and coverage_desc not in (SELECT P.coverage_desc FROM[PCOMP_GWCMPAUX] P WHERE rtrim(product_id) = ? and rtrim(ISSUE_STATE) = ?  AND END_DATE > ? ) ");
            output.Append("  and component_number not in (SELECT P.component_number FROM[PCOMP_GWCMPAUX] P WHERE rtrim(product_id) = ? and rtrim(ISSUE_STATE) = ? AND END_DATE > ? ))  B ");

            output.Append(" where available_web = 'Y' and display_name != '' AND 1 =  (case when exists (select 1 from PSTATCOM PS WHERE PS.COMPONENT_NUMBER = B.COMPONENT_NUMBER AND  rtrim(PS.PRODUCT_ID) = B.PRODUCT_ID and rtrim(PS.IDENT) = ? and B.ISSUE_STATE='@@')  then 0 else 1 end) AND(ATTACH_TO LIKE 'K%' OR ? BETWEEN MIN_ISSUE_AGE_WEB AND MAX_ISSUE_AGE_WEB) AND END_DATE > ? order by DISPLAY_ORDER, COMPONENT_NUMBER,END_DATE");

            return output.ToString();
        }


        /// <summary>
        /// A single-coverage version of pcomp_gwcmpaux_sql with a looser inner set. A '@@' row is
        /// hidden by any state row with the same coverage_desc regardless of END_DATE, component
        /// numbers are not compared, display_name is not checked, and there is no DISTINCT. Nine
        /// binds: product, state, product, product, state, PSTATCOM ident, age, end-date cutoff,
        /// coverage id.
        /// </summary>
        public static string pcomp_gwcmpaux_cov_id_sql()
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("select PRODUCT_ID, ISSUE_STATE,	AVAILABLE_WEB,	BAND,	SEX_CODE, SEX_CODE_VARIANCE, UWCLS, UWCLS_VARIANCE, AREA_ID, AREA_ID_VARIANCE, KDEF, KDEF_VARIANCE, IS_MODIFIER, BAND_LIMITS, AREA_ID_CONTROL, AREA_ID_DISPLAY, INCREMENT_USE,UW_CLASS_USE, COMPONENT_NUMBER, TAX_QUAL_CODE, SUB_TYPE, END_DATE, DISPLAY_NAME, CONTROL_TYPE, DISPLAY_FOR_INSURED, DISPLAY_FOR_SPOUSE, ATTACH_TO, MIN_ISSUE_AMT_WEB,MAX_ISSUE_AMT_WEB, MIN_ISSUE_AGE_WEB, MAX_ISSUE_AGE_WEB, ADD_BEN_VALUE, VALUE_OF_BEN_UNIT, VALUE_TYPE, COMBINE_PREMIUM_WITH, DISPLAY_ORDER, MODALIZED, COVERAGE_ID,COMPONENT_TYPE, COVERAGE_DESC, RIDER_BASIS, MIN_ISSUE_AGE, MAX_ISSUE_AGE, FACE_TYPE, MANDATORY_FLAG, STATE_EXCLUSION, APPLICATION_FEE, KDEF_DISPLAY, KDEF_MULTIPLE ");
                output.Append(" FROM (SELECT P.* FROM[PCOMP_GWCMPAUX] P WHERE trim(product_id) = ? and trim(ISSUE_STATE) = ? union all select P.* FROM[PCOMP_GWCMPAUX] P WHERE trim(product_id) = ? and ISSUE_STATE = '@@' and coverage_desc not in (SELECT P.coverage_desc FROM[PCOMP_GWCMPAUX] P WHERE trim(product_id) = ? and trim(ISSUE_STATE) = ?)) B ");

                output.Append(" where available_web = 'Y' AND 1 =  (case when exists (select 1 from PSTATCOM PS WHERE PS.COMPONENT_NUMBER = B.COMPONENT_NUMBER AND  trim(PS.PRODUCT_ID) = B.PRODUCT_ID and trim(PS.IDENT) = ? and B.ISSUE_STATE='@@')  then 0 else 1 end) AND(ATTACH_TO LIKE 'K%' OR ? BETWEEN MIN_ISSUE_AGE_WEB AND MAX_ISSUE_AGE_WEB) AND END_DATE > ? AND COVERAGE_ID = ? order by DISPLAY_ORDER, COMPONENT_NUMBER");
                return output.ToString();
            }
            output.Append("select PRODUCT_ID, ISSUE_STATE,	AVAILABLE_WEB,	BAND,	SEX_CODE, SEX_CODE_VARIANCE, UWCLS, UWCLS_VARIANCE, AREA_ID, AREA_ID_VARIANCE, KDEF, KDEF_VARIANCE, IS_MODIFIER, BAND_LIMITS, AREA_ID_CONTROL, AREA_ID_DISPLAY, INCREMENT_USE,UW_CLASS_USE, COMPONENT_NUMBER, TAX_QUAL_CODE, SUB_TYPE, END_DATE, DISPLAY_NAME, CONTROL_TYPE, DISPLAY_FOR_INSURED, DISPLAY_FOR_SPOUSE, ATTACH_TO, MIN_ISSUE_AMT_WEB,MAX_ISSUE_AMT_WEB, MIN_ISSUE_AGE_WEB, MAX_ISSUE_AGE_WEB, ADD_BEN_VALUE, VALUE_OF_BEN_UNIT, VALUE_TYPE, COMBINE_PREMIUM_WITH, DISPLAY_ORDER, MODALIZED, rtrim(COVERAGE_ID) as COVERAGE_ID,COMPONENT_TYPE, COVERAGE_DESC, RIDER_BASIS, MIN_ISSUE_AGE, MAX_ISSUE_AGE, FACE_TYPE, MANDATORY_FLAG, STATE_EXCLUSION, APPLICATION_FEE, KDEF_DISPLAY, KDEF_MULTIPLE ");
            output.Append(" FROM (SELECT P.* FROM[PCOMP_GWCMPAUX] P WHERE rtrim(product_id) = ? and rtrim(ISSUE_STATE) = ? union all select P.* FROM[PCOMP_GWCMPAUX] P WHERE rtrim(product_id) = ? and ISSUE_STATE = '@@' and coverage_desc not in (SELECT P.coverage_desc FROM[PCOMP_GWCMPAUX] P WHERE rtrim(product_id) = ? and rtrim(ISSUE_STATE) = ?)) B ");

            output.Append(" where available_web = 'Y'  AND 1 =  (case when exists (select 1 from PSTATCOM PS WHERE PS.COMPONENT_NUMBER = B.COMPONENT_NUMBER AND  rtrim(PS.PRODUCT_ID) = B.PRODUCT_ID and rtrim(PS.IDENT) = ? and B.ISSUE_STATE='@@')  then 0 else 1 end) AND(ATTACH_TO LIKE 'K%' OR ? BETWEEN MIN_ISSUE_AGE_WEB AND MAX_ISSUE_AGE_WEB) AND END_DATE > ?  AND COVERAGE_ID = ? order by DISPLAY_ORDER, COMPONENT_NUMBER");

            return output.ToString();
        }

        /// <summary>
        /// Marked Obsolete. The text yields one row whose id is 1 when a web-available '@@' row
        /// exists for the product and coverage, and 0 otherwise, since SQLite's EXISTS returns an
        /// integer.
        /// </summary>
        [Obsolete]
        public static string Rider_isExcluded_SQL()
        {
            StringBuilder output = new StringBuilder();
            output.Append("select exists(SELECT * FROM PCOMP_GWCMPAUX where trim(PRODUCT_ID) = ? and trim(COVERAGE_ID) = ? and ISSUE_STATE = '@@' and available_web = 'Y') as id");
            return output.ToString();
        }

        /// <summary>
        /// Marked Obsolete. The CTE stacks three EXISTS results as rows named result, and
        /// max(result) reduces them to one id: 1 if any check matched, 0 if none did. Ten values
        /// bind: three for the first check, four for the second and three for the third.
        /// </summary>
        [Obsolete]
        public static string Rider_Excluded_ID_SQL()
        {
            StringBuilder output = new StringBuilder();
            output.Append("WITH AP_CTE AS (");
            output.Append("select exists(SELECT *");
            output.Append("   FROM PCOMP_GWCMPAUX INNER JOIN");
            output.Append("   PSTATCOM ON PCOMP_GWCMPAUX.COMPONENT_NUMBER = PSTATCOM.COMPONENT_NUMBER AND ");
            output.Append(" trim(PCOMP_GWCMPAUX.PRODUCT_ID) = trim(PSTATCOM.PRODUCT_ID)");
            output.Append("	WHERE (trim(PCOMP_GWCMPAUX.PRODUCT_ID) = ?) AND (PSTATCOM.IDENT = ?) AND (trim(PCOMP_GWCMPAUX.COVERAGE_ID) = ?)) as result");
            output.Append("	union all select exists (SELECT *");
            output.Append("	FROM PCOMP_GWCMPAUX INNER JOIN");
            output.Append("  PSTATCOM ON PCOMP_GWCMPAUX.COMPONENT_NUMBER = PSTATCOM.COMPONENT_NUMBER AND");
            output.Append("  trim(PCOMP_GWCMPAUX.PRODUCT_ID) = trim(PSTATCOM.PRODUCT_ID) + ' ' + ?");
            output.Append("	WHERE (trim(PCOMP_GWCMPAUX.PRODUCT_ID) = ?) AND (PSTATCOM.IDENT = ?) AND (trim(PCOMP_GWCMPAUX.COVERAGE_ID) = ?)) as result");
            output.Append("	union all select exists (SELECT *");
            output.Append("	FROM PCOMP_GWCMPAUX INNER JOIN");
            output.Append("   PSTATCOM ON PCOMP_GWCMPAUX.COMPONENT_NUMBER = PSTATCOM.COMPONENT_NUMBER AND");
            output.Append("   trim(PCOMP_GWCMPAUX.PRODUCT_ID) = trim(PSTATCOM.PRODUCT_ID)");
            output.Append("	 WHERE (trim(PCOMP_GWCMPAUX.PRODUCT_ID) = ?) AND (PSTATCOM.IDENT = ?) AND (trim(PCOMP_GWCMPAUX.COVERAGE_ID) = ?)) as result");
            output.Append(")");
            output.Append("select max(result) as id from ap_cte");

            return output.ToString();
        }

        /// <summary>
        /// Returns the coverage rows for a coverage id and product whose combine_premium_with is
        /// non-blank after trimming, so a value made only of spaces counts as empty. Binds are
        /// coverage, then product.
        /// </summary>
        public static string pcomp_gwcmpaux_Combined_SQL()
        {
            StringBuilder output = new StringBuilder();

            if (isSqliteContext)
            {
                output.Append("SELECT * from pcomp_gwcmpaux WHERE trim(COVERAGE_ID) = ? AND trim(product_id) = ?  and length(trim(combine_premium_with)) > 0");
                return output.ToString();
            }
            output.Append("SELECT * from pcomp_gwcmpaux WHERE rtrim(COVERAGE_ID) = ? AND rtrim(product_id) = ?  and length(rtrim(combine_premium_with)) > 0");
            return output.ToString();
        }

        /// <summary>
        /// Returns benefit values for a coverage code and state, where max_age 0 means no age limit
        /// and otherwise the bound age must lie between min_age and max_age inclusive. Example: min
        /// 18 and max 64 accept 64 but not 65. Results are sorted by value; binds are coverage,
        /// state and age.
        /// </summary>
        public static string Benefit_Value_SQL()
        {
            StringBuilder output = new StringBuilder();
            output.Append("select * from benefit_values where coverage_code = ? and state = ? and (max_age = 0 OR ? between min_age and max_age) order by value");
            return output.ToString();
        }

        /// <summary>
        /// A prefix search: the bound code followed by '%', joined with || in SQLite and with + in
        /// SQL Server, so 'AB' matches 'AB', 'AB1' and 'ABX'. Results are ordered by
        /// benefit_code_to_set.
        /// </summary>
        public static string Benefit_Add_Value_Amounts_SQL()
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("select * from benefit_add_value_amounts where benefit_code like ? || '%' order by benefit_code_to_set");
                return output.ToString();
            }
            output.Append("select * from benefit_add_value_amounts where benefit_code like ? + '%' order by benefit_code_to_set");
            return output.ToString();
        }

        /// <summary>
        /// Returns authorization questions for a product and state, with the same
        /// per-question_order '@@' fallback as OOCData_SQL; binds are product, state, product,
        /// state. The left joins give one row per answer value, so a question with three values
        /// comes back three times, ordered by fieldval_order. A question with no values comes back
        /// once, with null value columns.
        /// </summary>
        public static string GetAuthorizationScreen_SQL()
        {

            return @"SELECT	PSAQ.PRODUCT_ID , PSAQ.QUESTION_ORDER AS 'ORDER_NUMBER' , AQ.QUESTION_TEXT , PSAQ.STATE_ID , PSAQ.AUTHORIZATION_QUESTION_ID AS 'question_id' ,  PSAQ.auth_question_required_condition , PSAQ.auth_question_required , PSAQ.auth_question_display_condition , AQ.CONTROL_TYPE , AQ.SECTION_ID , AQ.IS_BOLD , AQV.authorization_question_value , AQV.authorization_question_text , AQV.fieldval_order , APSS.description, PSAQ.mapping_object, PSAQ.mapping_field, PSAQ.id FROM    product_state_authorization_questions psaq JOIN authorization_questions aq ON psaq.authorization_question_id = aq.id LEFT JOIN authorization_question_values AQV ON AQV.authorization_question_id = AQ.id LEFT JOIN app_screen_sections APSS on APSS.id = AQ.section_id WHERE psaq.product_id = ? AND(psaq.state_id = ? or(psaq.state_id = '@@' AND NOT EXISTS(SELECT * FROM product_state_authorization_questions psaq2 WHERE psaq2.question_order = psaq.question_order AND psaq2.product_id = ? AND psaq2.state_id = ?))) ORDER BY question_order, fieldval_order ";
        }

        /// <summary>
        /// Returns replacement questions joined with their values and their product-state rows. The
        /// WHERE clause tests psoq columns, so questions without a product-state row are removed
        /// and that left join acts as an inner join. Binds are product, state, product, state, with
        /// the same per-order '@@' fallback as OOCData_SQL.
        /// </summary>
        public static string GetReplacementForm_SQL()
        {
            return @"select psoq.id, oq.question_text, oq.control_type, oq.section_id, oqv.replacement_question_value , oqv.replacement_question_text, psoq.product_id , psoq.mapping_object, psoq.mapping_field,  psoq.replacement_question_is_condition_display, psoq.replacement_question_display_condition,  psoq.replacement_question_is_condition_required, psoq.replacement_question_required,psoq.replacement_question_required_condition from replacement_questions oq left join replacement_question_values oqv on oq.id = oqv.replacement_question_id left join product_state_replacement_questions psoq on psoq.replacement_question_id = oq.id WHERE psoq.product_id = ? AND(psoq.state_id = ? or(psoq.state_id = '@@' AND NOT EXISTS(SELECT * FROM product_state_replacement_questions psoq2 WHERE psoq2.question_order = psoq.question_order AND psoq2.product_id = ?  AND psoq2.state_id = ?))) ORDER BY psoq.question_order, fieldval_order ";
        }

        /// <summary>
        /// Looks up health questions by product_code through products, so only three values bind:
        /// product code, state, state. The '@@' fallback subquery compares product_id with the
        /// outer row instead of a bound value. Questions with empty text are excluded in the join,
        /// and the inner join to app_screen_sections drops questions whose section has no match.
        /// Rows sort by question order, value order, then section.
        /// </summary>
        public static string GetHealthQuestions_SQL()
        {
            return @"SELECT  PSHQ.id, PSHQ.PRODUCT_ID, PSHQ.QUESTION_ORDER, HQ.QUESTION_TEXT, PSHQ.STATE_ID, PSHQ.HEALTH_QUESTION_ID, HQ.CONTROL_TYPE, HQ.SECTION_ID,  PSHQ.hq_display_condition,PSHQ.hq_required_condition,PSHQ.hq_required,HQV.HEALTH_QUESTION_VALUE, HQV.HEALTH_QUESTION_TEXT,appss.description, appss.mapping_name_type, HQ.valid_answer, HQ.valid_condition, HQ.err_message, pshq.mapping_object, pshq.mapping_field, hq.pdf_mapping as hq_pdfmapping, pshq.pdf_mapping as pshq_pdfmapping, hq.is_replacement, hq.duplicate_spouse, hq.duplicate_deps,pshq.hq_function as hq_function FROM product_state_health_questions PSHQ    JOIN health_questions HQ ON PSHQ.health_question_id = HQ.id  AND hq.question_text <> '' LEFT JOIN health_question_values HQV    ON HQV.health_question_id = HQ.id join products p on p.id = pshq.product_id JOIN app_screen_sections appss on appss.id = HQ.SECTION_ID WHERE  p.product_code = ? AND (PSHQ.state_id = ?        or (PSHQ.state_id = '@@'            AND NOT EXISTS(SELECT * FROM product_state_health_questions PSHQ2 WHERE PSHQ2.question_order = PSHQ.question_order AND PSHQ2.product_id = PSHQ.product_id  AND PSHQ2.state_id = ? ))) ORDER BY question_order, HQV.fieldval_order, section_id";
        }

        /// <summary>
        /// Returns disclosure questions for a product and state, with the same per-question_order
        /// '@@' fallback and the same bind order (product, state, product, state) as the
        /// authorization lookup. There is one row per answer value via the left join, and section
        /// description is null when no section matches.
        /// </summary>
        public static string GetDisclosureData_SQL()
        {
            return @"SELECT	PSDQ.PRODUCT_ID , PSDQ.QUESTION_ORDER AS 'ORDER_NUMBER', PSDQ.ID, DQ.QUESTION_TEXT, PSDQ.STATE_ID, PSDQ.DISCLOSURE_QUESTION_ID AS 'QUESTION_ID', PSDQ.disc_question_is_condition_display , PSDQ.disc_question_display_condition , PSDQ.disc_question_is_condition_required,PSDQ.disc_question_required_condition , PSDQ.disc_question_required , DQ.CONTROL_TYPE , DQ.SECTION_ID , DQV.disclosure_question_value , DQV.disclosure_question_text , DQV.fieldval_order , APSS.description , PSDQ.mapping_object, PSDQ.mapping_field FROM    product_state_disclosure_questions PSDQ JOIN disclosure_questions DQ ON PSDQ.disclosure_question_id = DQ.id LEFT JOIN disclosure_question_values DQV ON DQV.disclosure_question_id = DQ.id LEFT JOIN app_screen_sections APSS on APSS.id = DQ.section_id WHERE psdq.product_id = ? AND(psdq.state_id = ? or(psdq.state_id = '@@' AND NOT EXISTS(SELECT * FROM product_state_disclosure_questions psdq2 WHERE psdq2.question_order = psdq.question_order AND psdq2.product_id = ? AND psdq2.state_id = ?))) ORDER BY question_order, fieldval_order ";
        }

        /// <summary>
        /// Returns quote questions for the category of the bound product_code, one row per question
        /// value via the left join, ordered by question id and then value order. Questions without
        /// values come back once, with null value columns.
        /// </summary>
        public static string GetCategoryQuoteQuestions_SQL()
        {
            return @"select cqi.category_id as id,display_name,control_type,question_name,question_value,question_text,question_min_value,question_max_value,question_increment, qq.validation_type, display_condition, product_code_exclusions   from category_quote_info cqi inner join quote_questions qq on qq.id = cqi.quote_question_id left outer join quote_question_values qqv on qqv.question_id = qq.id inner join products p on p.category_id = cqi.category_id where product_code = ? order by qq.id,fieldval_order";
        }

        /// <summary>
        /// Returns the trimmed SEGT_ID for a coverage at the fixed SEQ 49; only the coverage id is
        /// bound, unlike SEGT_ID_SQL, which also binds the seq.
        /// </summary>
        public static string GetSegmentIdFromBenefitsSegment_SQL()
        {
           
            var output = "SELECT trim(SEGT_ID) as data FROM PCOVRSGT WHERE trim(COVERAGE_ID) = ? AND SEQ = 49";
            if(isSqliteContext)
                return output;

            output = "SELECT rtrim(SEGT_ID) as data FROM PCOVRSGT WHERE rtrim(COVERAGE_ID) = ? AND SEQ = 49";
            return output;
        }

        /// <summary>
        /// Returns brochure and outline_form for a state code and a product code, bound in that
        /// order. The inner join to categories keeps only products that have a category.
        /// </summary>
        public static string GetEmailDocs_SQL()
        {
            return @"SELECT brochure, outline_form FROM products_by_state INNER JOIN states ON state_id = states.id INNER JOIN products ON products.id = product_id INNER JOIN categories ON categories.id = products.category_id WHERE states.state_cd = ? AND product_code = ?";
        }

        /// <summary>
        /// Uses the same joins and bind order as GetEmailDocs_SQL but returns appl_form.
        /// </summary>
        public static string GetApplicationForm_SQL()
        {
            return @"SELECT appl_form FROM products_by_state INNER JOIN states ON state_id = states.id INNER JOIN products ON products.id = product_id INNER JOIN categories ON categories.id = products.category_id WHERE states.state_cd = ? AND product_code = ?";
        }

        /// <summary>
        /// Works like Substitution_SEGT_ID_SQL at the fixed SEQ 49, but TYPE_FIELD must equal the
        /// bound type exactly, with no empty-type match, and 'BASE' is not excluded. Binds are
        /// coverage, then type.
        /// </summary>
        public static string GetSegmentIdFromSubstitutionSegment_SQL()
        {
            if (isSqliteContext)
            {
                return "SELECT  trim(SEGT_ID) as data FROM PSUBSSEG WHERE trim(COVERAGE_ID) = ? AND TYPE_FIELD = ? AND SEQ = 49 AND strftime('%Y-%m-%d',substr(ISSUE_DATE,1,4)||'-'||substr(ISSUE_DATE,5,2)||'-'||substr(ISSUE_DATE,7,2)) <= date('now')";
            }
            return @"SELECT  rtrim(SEGT_ID) as data FROM PSUBSSEG WHERE rtrim(COVERAGE_ID) = ? AND TYPE_FIELD = ? AND SEQ = 49 AND Convert(varchar(10),substr(Convert(varchar(8),ISSUE_DATE),1,4) + '-' + substr(Convert(varchar(8),ISSUE_DATE),5,2) + '-' +  substr(Convert(varchar(8),ISSUE_DATE),7,2)) <= GetDate()";
        }

        //Kdef partial queries
        public static string GetKeyDefinitionsForCoverage_SQL()
        {
            // Returns KeyDefinitions rows shown on the web for an ident, ordered by KD_KEY. The
            // SQLite text trims ident in the filter; the Server text compares ident as stored but
            // returns IDENT rtrimmed.
            if(isSqliteContext)
                return @"select IDENT,	KD_KEY,	question_name,	KD_DEF,	KD_VALUE,	DISP_NAME,	CONTROL_TYPE,	ADD_BEN_VALUE,	DISPLAY_WEB,	DISPLAY_FIRST,key_num from KeyDefinitions where trim(ident) = ? and display_web = 'Y' order by KD_KEY";
            return @"select rtrim(IDENT) as IDENT,	KD_KEY,	question_name,	KD_DEF,	KD_VALUE,	DISP_NAME,	CONTROL_TYPE,	ADD_BEN_VALUE,	DISPLAY_WEB,	DISPLAY_FIRST,key_num from KeyDefinitions where ident = ? and display_web = 'Y' order by KD_KEY";
        }

        /// <summary>
        /// Returns the distinct KD_KEY values for an ident, with no display_web condition and no
        /// ordering.
        /// </summary>
        public static string Get_KD_KEYS_ForCoverage_SQL()
        {
            if (isSqliteContext)
                return "select distinct KD_KEY from KeyDefinitions where trim(ident) = ? ";

            return "select distinct KD_KEY from KeyDefinitions where ident = ? ";
        }

        /// <summary>
        /// Returns web-displayed key definitions for an ident and a question name, bound in that
        /// order, with no ordering. Only the SQLite text trims the question name before comparing.
        /// </summary>
        public static string GetKeyDefinitionsForCoveragePerQuestion_SQL()
        {
            if(isSqliteContext)
                return @"select IDENT,	KD_KEY,	question_name,	KD_DEF,	KD_VALUE,	DISP_NAME,	CONTROL_TYPE,	ADD_BEN_VALUE,	DISPLAY_WEB,	DISPLAY_FIRST from KeyDefinitions where trim(ident) = ? and trim(question_name) = ? and display_web = 'Y'";
            return @"select rtrim(IDENT) as IDENT,	KD_KEY,	question_name,	KD_DEF,	KD_VALUE,	DISP_NAME,	CONTROL_TYPE,	ADD_BEN_VALUE,	DISPLAY_WEB,	DISPLAY_FIRST from KeyDefinitions where ident = ? and question_name = ? and display_web = 'Y'";
        }

        /// <summary>
        /// Returns all key definitions for an ident regardless of display_web, ordered by DESC_NUM
        /// ascending, including the rate, default, key-number and variance columns.
        /// </summary>
        public static string GetKeyDefinitionsForCoverageId()
        {
            if(isSqliteContext)
                return @"select IDENT,	KD_KEY,	question_name,	KD_DEF,	KD_VALUE,	DISP_NAME,	CONTROL_TYPE,	ADD_BEN_VALUE,	DISPLAY_WEB,	DISPLAY_FIRST, AFFECT_RATES, DESC_NUM,DEFAULT_SET,KEY_NUM,IS_VARIANCE from KeyDefinitions where trim(ident) = ? order by DESC_NUM ASC ";
            return @"select rtrim(IDENT) as IDENT,	 KD_KEY,	question_name,	KD_DEF,	KD_VALUE,	DISP_NAME,	CONTROL_TYPE,	ADD_BEN_VALUE,	DISPLAY_WEB,	DISPLAY_FIRST, AFFECT_RATES, DESC_NUM,DEFAULT_SET,KEY_NUM,IS_VARIANCE  from KeyDefinitions where ident = ?  order by DESC_NUM ASC ";
        }

        /// <summary>
        /// Finds which visible coverages of a product carry a given KD_KEY. The inner set repeats
        /// the state and '@@' merge and filters of pcomp_gwcmpaux_sql, without the component-number
        /// exclusion or the END_DATE test in the description subquery. It then joins KeyDefinitions
        /// where the coverage id with spaces removed equals ident. The output swaps spaces for '-',
        /// so coverage 'AB 12' joins ident 'AB12' and is returned as 'AB-12'.
        /// </summary>
        public static string GetParentCoverageIdsForProductAndKey()
        {
            StringBuilder output = new StringBuilder();

            if (isSqliteContext)
            {
                output.Append(" select replace(o.coverage_id, ' ','-') as IDENT from ");
                output.Append("( select * ");
                // Ten values bind: product, state, product, product, state, PSTATCOM ident, age,
                // end-date cutoff, then the untrimmed outer product id and KD_KEY.
                output.Append("FROM(SELECT P.* FROM[PCOMP_GWCMPAUX] P WHERE trim(product_id) = ? and trim(ISSUE_STATE) = ? ");
                output.Append("union all ");
                output.Append("select P.* FROM[PCOMP_GWCMPAUX] P WHERE trim(product_id) = ? and ISSUE_STATE = '@@' and coverage_desc not in  ");
                output.Append("(SELECT P.coverage_desc FROM[PCOMP_GWCMPAUX] P WHERE trim(product_id) = ? and trim(ISSUE_STATE) = ?)) B where available_web = 'Y' and display_name != '' ");
                output.Append("AND 1 = (case when exists (select 1 from PSTATCOM PS WHERE PS.COMPONENT_NUMBER = B.COMPONENT_NUMBER AND  trim(PS.PRODUCT_ID) = B.PRODUCT_ID and trim(PS.IDENT) = ? and B.ISSUE_STATE = '@@')  then 0 else 1 end)  ");
                output.Append("AND(ATTACH_TO LIKE 'K%' OR ? BETWEEN MIN_ISSUE_AGE_WEB AND MAX_ISSUE_AGE_WEB) AND END_DATE > ?) o ");
                output.Append("JOIN KeyDefinitions k on replace(o.Coverage_id, ' ', '') = k.ident where o.PRODUCT_ID = ? AND K.KD_KEY = ? order by DESC_NUM ASC ");

                return output.ToString();
            }

            output.Append(" select replace(o.coverage_id, ' ','-') as IDENT from ");
            output.Append("( select * ");
            output.Append("FROM(SELECT P.* FROM[PCOMP_GWCMPAUX] P WHERE rtrim(product_id) = ? and rtrim(ISSUE_STATE) = ? ");
            output.Append("union all ");
            output.Append("select P.* FROM[PCOMP_GWCMPAUX] P WHERE rtrim(product_id) = ? and ISSUE_STATE = '@@' and coverage_desc not in  ");
            output.Append("(SELECT P.coverage_desc FROM[PCOMP_GWCMPAUX] P WHERE rtrim(product_id) = ? and rtrim(ISSUE_STATE) = ?)) B where available_web = 'Y' and display_name != '' ");
            output.Append("AND 1 = (case when exists (select 1 from PSTATCOM PS WHERE PS.COMPONENT_NUMBER = B.COMPONENT_NUMBER AND  rtrim(PS.PRODUCT_ID) = B.PRODUCT_ID and rtrim(PS.IDENT) = ? and B.ISSUE_STATE = '@@')  then 0 else 1 end)  ");
            output.Append("AND(ATTACH_TO LIKE 'K%' OR ? BETWEEN MIN_ISSUE_AGE_WEB AND MAX_ISSUE_AGE_WEB) AND END_DATE > ?) o ");
            output.Append("JOIN KeyDefinitions k on replace(o.Coverage_id, ' ', '') = k.ident where o.PRODUCT_ID = ? AND K.KD_KEY = ? order by DESC_NUM ASC ");

            return output.ToString();
        }

        /// <summary>
        /// Returns the same rows in the same order as GetKeyDefinitionsForCoverageId, but with
        /// IS_VARIANCE, DEFAULT_SET and KEY_NUM in a different column order, which matters only to
        /// readers that use column positions.
        /// </summary>
        public static string GetKeyDefinitionsForCoverageId2()
        {
            if(isSqliteContext)
                return @"select IDENT,	KD_KEY,	question_name,	KD_DEF,	KD_VALUE,	DISP_NAME,	CONTROL_TYPE,	ADD_BEN_VALUE,	DISPLAY_WEB,	DISPLAY_FIRST, AFFECT_RATES, DESC_NUM, IS_VARIANCE, DEFAULT_SET, KEY_NUM from KeyDefinitions where trim(ident) = ? order by DESC_NUM ASC ";
            return @"select rtrim(IDENT) as IDENT,	KD_KEY,	question_name,	KD_DEF,	KD_VALUE,	DISP_NAME,	CONTROL_TYPE,	ADD_BEN_VALUE,	DISPLAY_WEB,	DISPLAY_FIRST, AFFECT_RATES, DESC_NUM, IS_VARIANCE, DEFAULT_SET, KEY_NUM from KeyDefinitions where ident = ?  order by DESC_NUM ASC ";
        }

        /// <summary>
        /// Returns kd_value for an ident and a kd_def, both trimmed on the column side. If several
        /// rows match, all of them are returned, with no ordering.
        /// </summary>
        public static string GetKeyValueFromKeyDefinition()
        {
            if (isSqliteContext)
                return @"select kd_value as data from keydefinitions where trim(ident) = ? and trim(kd_def) = ?";

            return @"select kd_value as data from keydefinitions where rtrim(ident) = ? and rtrim(kd_def) = ?";
        }

        //Kdef partial queries

        public static string SelectCoverageId_SQL()
        {
            // Picks the trimmed coverage id of component 1 for a product in a state, requiring
            // STATE_EXCLUSION 'N' and an end_date after today. A '@@' row qualifies only when no
            // such unexpired component-1 row exists for the product in the state. Binds are
            // product, state, product, state. SQLite turns the local date into an integer yyyymmdd
            // to compare with end_date; the Server text converts end_date with style 120 and
            // compares it with GetDate.
            if (isSqliteContext)
                return " SELECT  trim(p1.COVERAGE_ID) as data FROM PCOMP_GWCMPAUX p1 WHERE p1.PRODUCT_ID = ? AND p1.end_date > CAST(strftime('%Y%m%d', 'now', 'localtime') AS INTEGER) AND p1.COMPONENT_NUMBER = 1 AND p1.STATE_EXCLUSION = 'N'  AND (p1.ISSUE_STATE = ? OR (p1.ISSUE_STATE = '@@' AND NOT EXISTS ( SELECT  COVERAGE_ID FROM PCOMP_GWCMPAUX p2 WHERE p2.PRODUCT_ID = ? AND p2.ISSUE_STATE = ? AND p2.end_date > CAST(strftime('%Y%m%d', 'now', 'localtime') AS INTEGER) AND p2.COMPONENT_NUMBER = 1 AND p2.STATE_EXCLUSION = 'N'))) ";
            return " SELECT  rtrim(p1.COVERAGE_ID) as data FROM PCOMP_GWCMPAUX p1 WHERE p1.PRODUCT_ID = ? AND Convert(Varchar(10), p1.end_date,120) > GetDate() AND p1.COMPONENT_NUMBER = 1 AND p1.STATE_EXCLUSION = 'N'  AND (p1.ISSUE_STATE = ? OR (p1.ISSUE_STATE = '@@' AND NOT EXISTS ( SELECT  COVERAGE_ID FROM PCOMP_GWCMPAUX p2 WHERE p2.PRODUCT_ID = ? AND p2.ISSUE_STATE = ? AND Convert(Varchar(10), p2.end_date,120) > GetDate() AND p2.COMPONENT_NUMBER = 1 AND p2.STATE_EXCLUSION = 'N'))) ";
        }

        /// <summary>
        /// Returns category and product columns for one product_code. Both tables contribute an id
        /// column, so the result holds two columns named id.
        /// </summary>
        public static string GetCategoryFromProduct_SQL()
        {
            return "SELECT c.id, c.category_name, c.category_order, c.STP, c.rate_table, c.age_calc, c.policy_split, c.app_split, c.quote_calc, p.id, p.product_code, p.marketing_name, p.company_code, p.category_id, p.product_order, p.product_type FROM [categories] c inner join products p on p.category_id = c.id and p.product_code = ?";
        }

        public static string GetProductByPortalOutputProperty_SQL()
        {
            return "SELECT product_code as data FROM portaloutput_product where property = ?";
        }
        

        /// <summary>
        /// Returns every category with its flag columns, with no filter or ordering. Bracketed
        /// names are accepted by SQLite and SQL Server alike.
        /// </summary>
        public static string GetCategoryBuildCharts_SQL()
        {
            return "SELECT [id]" +
                    "      ,[category_name]" +
                    "      ,[category_order]" +
                    "      ,[STP]" +
                    "      ,[rate_table]" +
                    "      ,[age_calc]" +
                    "      ,[policy_split]" +
                    "      ,[app_split]" +
                    "      ,[quote_calc]" +
                    "      ,[beneficiaries]" +
                    "      ,[payor]" +
                    "      ,[copy_riders]" +
                    "      ,[copy_spouse]" +
                    "      ,[built_chart]" +
                    "  FROM [categories];";
        }

        /// <summary>
        /// Returns every product row with its lob and build_chart columns, with no filter or
        /// ordering.
        /// </summary>
        public static string GetProductBuildCharts_SQL()
        {
            return "SELECT [id] " +
                    ",[product_code] " +
                    ",[marketing_name] " +
                    ",[company_code] " +
                    ",[category_id] " +
                    ",[product_order] " +
                    ",[product_type]  " +
                    ",[lob] " +
                    ",[build_chart] " +
                    "  FROM [products]";
        }

        /// <summary>
        /// Returns copy_spouse for the category of a product only when it equals the text 'True',
        /// and no row otherwise. string.Format with no arguments returns the literal unchanged,
        /// since it contains no braces.
        /// </summary>
        public static string GetCategoryCopyRiders_SQL()
        {
            return string.Format(@"SELECT c.copy_spouse as data FROM [categories] c inner join products p on p.category_id = c.id and p.product_code = ? and copy_spouse = 'True' ");
        }

        /// <summary>
        /// Counts the coverage rows with kdef_variance 'Y' for a product id. The count column has
        /// no alias, so readers must take it by position.
        /// </summary>
        public static string GetKeyDefVarianceFromProduct_SQL()
        {
            return "select count(1) from pcomp_gwcmpaux where product_id = ? and kdef_variance='Y'";
        }


        /// <summary>
        /// Returns the coverage id when that product and coverage have kdef 'Y'; an empty result
        /// means the pair is missing or not flagged. Binds are product, then coverage.
        /// </summary>
        public static string CheckKeyDefByCoverageID_SQL()
        {
            return "select coverage_id from pcomp_gwcmpaux where product_id = ? and coverage_id = ? and kdef='Y'";
        }

        /// <summary>
        /// Returns quote_layout for a product code when it matches 'MULT_%'. In LIKE, '_' matches
        /// any single character, so 'MULTX' also qualifies, not only a literal underscore.
        /// </summary>
        public static string CheckForMultipleIndividuals_SQL()
        {
            return "select quote_layout as data from categories c inner join products p on c.id = p.category_id and p.product_code = ? where quote_layout like 'MULT_%'";
        }

        /// <summary>
        /// Returns the rate for a segment, seq and UWCLS value with no state condition; rate_table
        /// goes in through string.Format as the table name. Binds are segment, seq, UWCLS.
        /// </summary>
        internal static string GetRateFromRateTable(string rate_table)
        {
            var myTable = string.Empty;

            if (isSqliteContext)
            {
                myTable = string.Format("SELECT CAST(KR.RATE as CHAR) as data FROM {0} KR WHERE trim(SEGMENT_ID) = ? AND SEGT_TYPE = 'PR' AND KR.SEQ = ? AND KR.RECORD_SEQ = 1 AND KR.UWCLS = ? ORDER BY KR.SEQ, KR.RECORD_SEQ", rate_table);
            }
            else
            {
                myTable = string.Format("SELECT CAST(KR.RATE as CHAR) as data FROM {0} KR WHERE rtrim(SEGMENT_ID) = ? AND SEGT_TYPE = 'PR' AND KR.SEQ = ? AND KR.RECORD_SEQ = 1 AND KR.UWCLS = ? ORDER BY KR.SEQ, KR.RECORD_SEQ", rate_table);
            }

            return myTable;
        }

        /// <summary>
        /// Lists app screens for the categories of the selected products, ordered by screen_order.
        /// Category ids are joined with commas straight into an IN list: ids 3, 5 and 3 give 'in
        /// (3,5,3)', which matches categories 3 and 5. The SQLite text keeps screens with mobile =
        /// 1, the Server text those with web = 1. A null list makes Select throw
        /// ArgumentNullException.
        /// </summary>
        internal static string GetScreenNavSQL(List<products> selectedProduct)
        {
            string product_hardcoded = string.Empty;
            string SQLquery = string.Empty;
            if (isSqliteContext)
            {
                SQLquery = "select distinct aps.id ,  aps.description, aps.repeat_for_products, cs.screen_order, html_file ";
                SQLquery += "from category_screens cs ";
                SQLquery += "join app_screens aps on cs.screen_id = aps.id ";
                SQLquery += "join categories c on c.ID = cs.category_Id ";
                SQLquery += "where mobile = 1 AND cs.category_id in (" + string.Join(",", selectedProduct.Select(x => x.category_id.ToString()).ToArray()) + ") ";

                if (product_hardcoded != "")
                    SQLquery += " and html_file not in " + product_hardcoded;

                SQLquery += "order by cs.screen_order ";

                return SQLquery;
            }

            SQLquery = "select distinct aps.id ,  Convert(VarChar(MAX), aps.description) as description, aps.repeat_for_products, cs.screen_order, html_file ";
            SQLquery += "from category_screens cs ";
            SQLquery += "join app_screens aps on cs.screen_id = aps.id ";
            SQLquery += "join categories c on c.ID = cs.category_Id ";

            SQLquery += "where web = 1 AND cs.category_id in (" + string.Join(",", selectedProduct.Select(x => x.category_id.ToString()).ToArray()) + ") ";

            if (product_hardcoded != "")
                SQLquery += " and html_file not in " + product_hardcoded;

            SQLquery += "order by cs.screen_order ";

            return SQLquery;
        }

        /// <summary>
        /// Returns products offered in a state for an age, excluding product codes that start with
        /// 'MSG' or 'MSC'. Binds are state code, age for the category age range, then age again.
        /// product_code must appear as a coverage_id in pcomp_gwcmpaux whose web issue ages cover
        /// that age.
        /// </summary>
        public static string GetNonMedSupProductsByStateAge_SQL()
        {
            return "SELECT distinct c.[ID] as catid,[category_name],p.id as prodid,product_code, marketing_name,company_code,state_cd,cs.min_age,cs.max_age, c.category_order, quote_layout,p.lob" +
                    " FROM[products] p inner join[categories] c on c.id = p.category_id inner join categories_by_state cs on c.id = cs.category_id" +
                    " inner join products_by_state ps on p.id = ps.product_id inner join states s on s.id = ps.state_id and s.id = cs.state_id" +
                    " where state_cd = ? and ? between cs.min_age and cs.max_age and product_code NOT LIKE 'MSG%' and product_code NOT LIKE 'MSC%' and product_code in (select coverage_id from pcomp_gwcmpaux where ? between min_issue_age_web and max_issue_age_web) order by category_order,product_code";
        }

        /// <summary>
        /// Reads ProductsByAgentState and keeps only codes that start with 'MSG' or 'MSC'. Binds
        /// are state code, then age, which must lie inside min_age and max_age inclusive.
        /// </summary>
        public static string GetMedSupProductsByStateAge_SQL()
        {
            return string.Format("SELECT * from ProductsByAgentState where state_cd = ? and ? between min_age and max_age and (product_code LIKE 'MSG%' or product_code LIKE 'MSC%') order by category_order,product_code");
        }

        /// <summary>
        /// Reads ProductsByAgentState for a state code and an age with no product-code condition,
        /// sorted by category order and product code.
        /// </summary>
        public static string GetProductsByStateAge_SQL()
        {
            return string.Format("SELECT * from ProductsByAgentState where state_cd = ? and ? between min_age and max_age order by category_order,product_code");
        }

        /// <summary>
        /// Works like GetProductsByStateAge_SQL with a third bind for the exact product code.
        /// </summary>
        public static string GetProductsByStateAgeProductCode_SQL()
        {
            return string.Format("SELECT * from ProductsByAgentState where state_cd = ? and ? between min_age and max_age and product_code = ? order by category_order");
        }

        /// <summary>
        /// Returns ProductsByAgentState rows for a state code and a product code with no age
        /// condition, ordered by catid.
        /// </summary>
        public static string GetProductsByStateProductCode_SQL()
        {
            return string.Format("SELECT * from ProductsByAgentState where  state_cd = ? and product_code = ? order by catid");
        }

        /// <summary>
        /// Returns the product row for a code with its category order. The left join keeps products
        /// without a category, with category_order null, and p.product_order appears twice in the
        /// select list.
        /// </summary>
        public static string GetProductByProductCode_SQL()
        {
            return "SELECT distinct p.id, p.product_code, p.marketing_name, p.company_code, p.category_id, p.product_order, p.product_type, c.category_order, p.product_order,p.lob from products p "+
            " left join categories c on c.id = p.category_id WHERE product_code = ? order by c.category_order, p.product_order";
        }
        /// <summary>
        /// The SQLite text has no filter and returns every saved policy, so no value is bound. The
        /// Server text restricts by agentcode and needs one bound value, so the number of binds
        /// depends on the flag.
        /// </summary>
        public static string GetSavedPolicies_SQL()
        {
            var queryToReturn = string.Empty;

            if (isSqliteContext)
            {
                queryToReturn = string.Format(@"select id, quote_id, data, status, submit_date from savedPolicies");
            }
            else
            {
                queryToReturn = string.Format(@"select id, quote_id, data, status, submit_date from savedPolicies where agentcode = ?");
            }

            return queryToReturn;
        }
        /// <summary>
        /// Returns saved policies for an agent with no dialect branch; one agent code is bound.
        /// </summary>
        public static string GetSavedPolicies()
        {
            

            var queryToReturn = string.Format(@"select id, quote_id, data, status, submit_date from savedPolicies where agentcode = ?");

            return queryToReturn;
        }

        /// <summary>
        /// Returns the policy numbers linked to one saved policy; the savedpolicyid is bound.
        /// </summary>
        public static string GetSavedPolicyNumbers_SQL()
        {
           
            var queryToReturn = string.Format(@"select id, savedpolicyid, policy_number from policies where savedpolicyid = ?");

            return queryToReturn;
        }

        /// <summary>
        /// Returns one saved policy row by its id.
        /// </summary>
        public static string GetSavedPoliciesBySavedPolicyId_SQL()
        {
            var queryToReturn = string.Format(@"select id, quote_id, data, status, submit_date from savedPolicies where id = ?");

            return queryToReturn;
        }
        /// <summary>
        /// Returns the data column of the SavedBenefits row with the bound id.
        /// </summary>
        public static string GetCompareToolBenefits_SQL()
        {
        
            var queryToReturn = string.Format(@"select data from SavedBenefits where id = ?");

            return queryToReturn;
        }

        /// <summary>
        /// Deletes the SavedQuotes row with the bound id. This acts on SavedQuotes, unlike
        /// DeleteQuote, which removes SavedPolicies rows by quote_id.
        /// </summary>
        public static string ByID_SQL()
        {
            var queryToReturn = string.Format(@"delete from SavedQuotes where id = ?");

            return queryToReturn;
        }

        /// <summary>
        /// Returns every row of the cancer build chart ordered by gender, with no bound values.
        /// </summary>
        public static string GetCancerBuildChart()
        {
            var builder = "select id, gender, height, weight_min, weight_max from t_ap_build_chart_cancer order by gender";

            return builder;
        }

        /// <summary>
        /// Writes the integer id into the select list as a constant, so every row of table carries
        /// that id; table is pasted in as the source name. Example: id 7 and table name X give
        /// 'select 7 as id, gender, height, weight_min, weight_max from X'.
        /// </summary>
        public static string GetCancerBuildChart(int id, string table)
        {
            var builder = "select " + id + " as id, gender, height, weight_min, weight_max from " + table;

            return builder;
        }

        /// <summary>
        /// Returns the questions, answer values and section data for a category and a screen; binds
        /// are category, screen, category. The left join to app_question_values yields one row per
        /// value, ordered by section order, question order, then value order. aq.[order] is
        /// bracketed because ORDER is an SQL keyword.
        /// </summary>
        public static string GetPersonalInfoScreenElements_SQL()
        {
            string queryOutput = string.Empty;
            
            var isSqlite = true;
            isSqlite = isSqliteContext;


            queryOutput = "";
            queryOutput += "SELECT  cq.question_order, cq.category_id, cq.question_condition_display, cq.question_condition_required,";
            queryOutput += "cq.question_is_required, aq.id, aq.question_name, aq.type, aq.control_type, aq.encrypted, aq.section_id, aq.[order], ";
            queryOutput += "aq.display_name, aq.mapping_object, aq.mapping_field, app_ss.screen_id, app_ss.description, aqv.question_value, aqv.question_text, ";
            queryOutput += "cat_ss.category_id AS cat_ss_categoryId, cat_ss.screen_section_condition_display, app_ss.mapping_name_type, cat_ss.screen_section_order ";
            queryOutput += "FROM            app_questions AS aq INNER JOIN ";
            queryOutput += "category_questions AS cq ON aq.id = cq.question_id INNER JOIN ";
            queryOutput += "category_screen_sections AS cat_ss ON aq.section_id = cat_ss.screen_section_id INNER JOIN ";
            queryOutput += "app_screen_sections AS app_ss ON aq.section_id = app_ss.id LEFT OUTER JOIN ";
            queryOutput += "app_question_values AS aqv ON aqv.question_id = aq.id ";
            queryOutput += "where cq.category_id = ? and screen_id = ? and cat_ss.category_id = ? ";
            queryOutput += "ORDER BY cat_ss.screen_section_order, cq.question_order,aqv.fieldval_order ";

            return queryOutput;
        }

        /// <summary>
        /// Returns every row of t_ap_build_chart with its preferred weight range, with no filter or
        /// ordering.
        /// </summary>
        public static string GetBasicMedsuppBuildChart()
        {
            var builder = "select id, height, weight_min, weight_max, weight_pref_min, weight_pref_max from t_ap_build_chart";

            return builder;
        }

        /// <summary>
        /// Deletes every SavedPolicies row whose quote_id equals the bound value.
        /// </summary>
        public static string DeleteQuote()
        {
            var builder = "delete from SavedPolicies where quote_id = ?";

            return builder;
        }

        /// <summary>
        /// Reads a fixed eleven-character slice of REDEFINE_AREA from 'C' records for a coverage,
        /// after CHAR(0) characters are turned into spaces, newest mod_date first. The Server text
        /// applies a binary collation to the replace, so CHAR(0) is matched by exact code. Its
        /// WITH(NOLOCK) hint reads without waiting for locks, which can return uncommitted rows.
        /// </summary>
        public static string AdditionalModifier()
        {
            string queryOutput = string.Empty;
            if (isSqliteContext)
            {
                queryOutput = "SELECT substr(REPLACE(REDEFINE_AREA, CHAR(0),' '),507,11) AS data  FROM PCONT WHERE COVERAGE_ID = ? And RECORD_TYPE = 'C'  order by mod_date desc ";
            }
            else
            {
                queryOutput = "SELECT substring(REPLACE(REDEFINE_AREA, CHAR(0) COLLATE Latin1_General_BIN,' ' COLLATE Latin1_General_BIN),507,11) AS data  FROM PCONT WITH(NOLOCK) WHERE COVERAGE_ID = ? And RECORD_TYPE = 'C' order by mod_date desc ";
            }
            return queryOutput;
        }

        /// <summary>
        /// Returns AREA_ID from PKVAR for an ident, segment and variance id in 'MF' segments whose
        /// EFFECTIVE_DATE, read as yyyymmdd digits, is today or earlier, latest first. Binds are
        /// ident, segment, variance id.
        /// </summary>
        public static string VarianceRateSQL()
        {
            string queryOutput = string.Empty;
            if (isSqliteContext)
            {
                queryOutput = "SELECT AREA_ID as data FROM PKVAR WHERE IDENT = ? AND SEGMENT_ID = ?  AND VARIANCE_ID = ? AND SEGMENT_TYPE = 'MF' AND  strftime('%Y-%m-%d',substr(EFFECTIVE_DATE,1,4)||'-'||substr(EFFECTIVE_DATE,5,2)||'-'||substr(EFFECTIVE_DATE,7,2)) <= date('now') order by EFFECTIVE_DATE desc ";
            }
            else
            {
                queryOutput = "SELECT AREA_ID as data FROM PKVAR WHERE IDENT = ? AND SEGMENT_ID = ? AND VARIANCE_ID = ?  AND SEGMENT_TYPE = 'MF' AND  convert(DATETIME, SUBSTRING(convert(VARCHAR(8),EFFECTIVE_DATE),1,4) + '-' + SUBSTRING(convert(VARCHAR(8),EFFECTIVE_DATE),5,2) + '-' +SUBSTRING(convert(VARCHAR(8),EFFECTIVE_DATE),7,2)) <= getdate() order by EFFECTIVE_DATE desc ";
            }
            return queryOutput;
        }

        /// <summary>
        /// Returns the VARIANCE_ID approved for a key definition, segment and state code, bound in
        /// that order, in 'MF' segments with an approval date of today or earlier, latest approval
        /// first.
        /// </summary>
        public static string StateApprovalSQL()
        {
            string queryOutput = string.Empty;
            if (isSqliteContext)
            {
                queryOutput = "SELECT VARIANCE_ID as data FROM PKSTA WHERE KEY_DEFINTION_ID = ? AND SEGMENT_ID = ? AND SEGMENT_TYPE = 'MF' AND STATE_CODE = ? AND  strftime('%Y-%m-%d',substr(APPROVAL_DATE,1,4)||'-'||substr(APPROVAL_DATE,5,2)||'-'||substr(APPROVAL_DATE,7,2)) <= date('now') order by APPROVAL_DATE desc ";
            }
            else
            {
                queryOutput = "SELECT VARIANCE_ID as data FROM PKSTA WHERE KEY_DEFINTION_ID = ? AND SEGMENT_ID = ? AND SEGMENT_TYPE = 'MF' AND STATE_CODE = ? AND convert(DATETIME, SUBSTRING(convert(VARCHAR(8),APPROVAL_DATE),1,4) + '-' + SUBSTRING(convert(VARCHAR(8),APPROVAL_DATE),5,2) + '-' +SUBSTRING(convert(VARCHAR(8),APPROVAL_DATE),7,2)) <= getdate() order by APPROVAL_DATE desc ";
            }

            return queryOutput;
        }

        /// <summary>
        /// Returns rates for approved and effective variances by uniting two joins of PKSTA, PKVAR
        /// and the rate table. The first part takes variances whose area_id is 'N', with no area
        /// condition on rates; the second takes area_id 'R' and requires kr.area_id to equal a
        /// bound area. Eleven binds: state, seq, key definition id, segment, state code, then
        /// state, seq, area, key definition id, segment, state code.
        /// </summary>
        public static string ReRateSQL(string rate_table)
        {

            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                // Both date tests read eight-digit values as year, month and day: the variance's
                // EFFECTIVE_DATE and the approval's APPROVAL_DATE must each be today or earlier.
                // UNION then drops duplicate text values, so two rows with the same rate come back
                // once.
                output.Append("SELECT  CAST((KR.RATE) as CHAR) as data FROM   PKSTA s inner join pkvar v on v.variance_id = s.variance_id and s.KEY_DEFINTION_ID = v.ident and s.segment_id = v.segment_id and v.segment_type = s.segment_type  AND  strftime('%Y-%m-%d',substr(v.EFFECTIVE_DATE,1,4)||'-'||substr(v.EFFECTIVE_DATE,5,2)||'-'||substr(v.EFFECTIVE_DATE,7,2)) <= date('now') and v.area_id = 'N'");
                output.Append(" inner join " + rate_table + " kr on v.segment_id = kr.segment_id and v.segment_type = kr.SEGT_TYPE and v.variance_id = kr.variance_id  AND KR.STATE in (? , '@@') AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
                output.Append(" WHERE s.KEY_DEFINTION_ID = ? AND s.SEGMENT_ID = ? AND s.SEGMENT_TYPE = 'MF' AND s.STATE_CODE = ? AND  strftime('%Y-%m-%d',substr(APPROVAL_DATE,1,4)||'-'||substr(APPROVAL_DATE,5,2)||'-'||substr(APPROVAL_DATE,7,2)) <= date('now')");
                output.Append(" union ");
                output.Append("SELECT  CAST((KR.RATE) as CHAR) as data FROM   PKSTA s inner join pkvar v on v.variance_id = s.variance_id and s.KEY_DEFINTION_ID = v.ident and s.segment_id = v.segment_id and v.segment_type = s.segment_type  AND  strftime('%Y-%m-%d',substr(v.EFFECTIVE_DATE,1,4)||'-'||substr(v.EFFECTIVE_DATE,5,2)||'-'||substr(v.EFFECTIVE_DATE,7,2)) <= date('now') and v.area_id = 'R'");
                output.Append(" inner join " + rate_table + " kr on v.segment_id = kr.segment_id and v.segment_type = kr.SEGT_TYPE and v.variance_id = kr.variance_id  AND KR.STATE in (? , '@@') AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
                output.Append(" and kr.area_id = ? ");
                output.Append(" WHERE s.KEY_DEFINTION_ID = ? AND s.SEGMENT_ID = ? AND s.SEGMENT_TYPE = 'MF' AND s.STATE_CODE = ? AND  strftime('%Y-%m-%d',substr(APPROVAL_DATE,1,4)||'-'||substr(APPROVAL_DATE,5,2)||'-'||substr(APPROVAL_DATE,7,2)) <= date('now')");

                return output.ToString();
            }
            output.Append("SELECT  CAST((KR.RATE) as CHAR) as data FROM   PKSTA s inner join pkvar v on v.variance_id = s.variance_id and s.KEY_DEFINTION_ID = v.ident and s.segment_id = v.segment_id and v.segment_type = s.segment_type  AND  convert(DATETIME, SUBSTRING(convert(VARCHAR(8),v.EFFECTIVE_DATE),1,4) + '-' + SUBSTRING(convert(VARCHAR(8),v.EFFECTIVE_DATE),5,2) + '-' +SUBSTRING(convert(VARCHAR(8),v.EFFECTIVE_DATE),7,2)) <= getdate() and v.area_id = 'N'");
            output.Append(" inner join " + rate_table + " kr on v.segment_id = kr.segment_id and v.segment_type = kr.SEGT_TYPE and v.variance_id = kr.variance_id  AND KR.STATE in (? , '@@') AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
            output.Append(" WHERE s.KEY_DEFINTION_ID = ? AND s.SEGMENT_ID = ? AND s.SEGMENT_TYPE = 'MF' AND s.STATE_CODE = ? AND convert(DATETIME, SUBSTRING(convert(VARCHAR(8),APPROVAL_DATE),1,4) + '-' + SUBSTRING(convert(VARCHAR(8),APPROVAL_DATE),5,2) + '-' +SUBSTRING(convert(VARCHAR(8),APPROVAL_DATE),7,2)) <= getdate() ");
            output.Append(" union ");
            output.Append("SELECT  CAST((KR.RATE) as CHAR) as data FROM   PKSTA s inner join pkvar v on v.variance_id = s.variance_id and s.KEY_DEFINTION_ID = v.ident and s.segment_id = v.segment_id and v.segment_type = s.segment_type  AND convert(DATETIME, SUBSTRING(convert(VARCHAR(8),v.EFFECTIVE_DATE),1,4) + '-' + SUBSTRING(convert(VARCHAR(8),v.EFFECTIVE_DATE),5,2) + '-' +SUBSTRING(convert(VARCHAR(8),v.EFFECTIVE_DATE),7,2)) <= getdate() and v.area_id = 'R'");
            output.Append(" inner join " + rate_table + " kr on v.segment_id = kr.segment_id and v.segment_type = kr.SEGT_TYPE and v.variance_id = kr.variance_id  AND KR.STATE in (? , '@@') AND KR.SEQ = ? AND KR.RECORD_SEQ=1 ");
            output.Append(" and kr.area_id = ? ");
            output.Append(" WHERE s.KEY_DEFINTION_ID = ? AND s.SEGMENT_ID = ? AND s.SEGMENT_TYPE = 'MF' AND s.STATE_CODE = ? AND  convert(DATETIME, SUBSTRING(convert(VARCHAR(8),APPROVAL_DATE),1,4) + '-' + SUBSTRING(convert(VARCHAR(8),APPROVAL_DATE),5,2) + '-' +SUBSTRING(convert(VARCHAR(8),APPROVAL_DATE),7,2)) <= getdate() ");

            return output.ToString();

        }

        /// <summary>
        /// Returns the raw rate with the segment type bound instead of fixed to 'PR', plus an exact
        /// AREA_ID. Binds are segment, segment type, state, area and seq, followed by bandfilter.
        /// It uses the same state-before-'@@' ordering as Quote_Option5_SQL, with TOP 1 in the
        /// Server text.
        /// </summary>
        public static string Quote_Option5_SQL_SegType_AreaID(string rate_table, string bandfilter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {

                output.Append("SELECT  CAST((KR.RATE) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = ? AND KR.STATE in (? , '@@') AND KR.AREA_ID = ? AND KR.SEQ = ? AND KR.RECORD_SEQ=1 " + bandfilter + " ORDER BY STATE DESC");
                return output.ToString();
            }

            output.Append("SELECT  TOP 1 CAST((KR.RATE) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = ? AND KR.STATE in (? , '@@') AND KR.AREA_ID = ? AND KR.SEQ = ? AND KR.RECORD_SEQ=1 " + bandfilter + " ORDER BY STATE DESC");
            return output.ToString();

        }

        /// <summary>
        /// Works like Quote_Option5_SQL_SegType_AreaID without the AREA_ID condition. Binds are
        /// segment, segment type, state and seq, followed by bandfilter.
        /// </summary>
        public static string Quote_Option5_SQL_SegType(string rate_table, string bandfilter)
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = ? AND KR.STATE in (? , '@@') AND KR.SEQ = ? AND KR.RECORD_SEQ=1 " + bandfilter + " ORDER BY STATE DESC");
                return output.ToString();
            }

            output.Append("SELECT  TOP 1 CAST((KR.RATE) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = ? AND KR.STATE in (? , '@@') AND KR.SEQ = ? AND KR.RECORD_SEQ=1 " + bandfilter + " ORDER BY STATE DESC");
            return output.ToString();

        }

        /// <summary>
        /// Has no SEQ condition: ordering by STATE DESC and then SEQ ASC makes the first row the
        /// lowest seq among state rows, or among '@@' rows when the state has none. Binds are two
        /// multipliers, segment and state, followed by bandfilter.
        /// </summary>
        public static string Quote_Option5_Lowest_Seq_SQL(string rate_table, string bandfilter)
        {

            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("SELECT  CAST((KR.RATE * ? / ?) as CHAR) as data FROM " + rate_table + " KR  WHERE trim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE in (? , '@@') AND KR.RECORD_SEQ=1 " + bandfilter + " ORDER BY  STATE DESC, KR.SEQ ASC");
                return output.ToString();
            }

            output.Append("SELECT  TOP 1 CAST((KR.RATE * ? / ?) as CHAR) as data FROM " + rate_table + " KR  WHERE rtrim(SEGMENT_ID) =? AND SEGT_TYPE = 'PR' AND KR.STATE in (? , '@@') AND  KR.RECORD_SEQ=1 " + bandfilter + " ORDER BY  STATE DESC, KR.SEQ ASC");
            return output.ToString();

        }

        /// <summary>
        /// An existence check: returns 'Y' when the coverage has KDEF 'Y', and no row otherwise.
        /// </summary>
        public static string KDEF_SQL()
        {

            StringBuilder key_def_query = new StringBuilder();
            if (isSqliteContext)
            {
                key_def_query.Append("SELECT KDEF as data FROM PCOMP_GWCMPAUX WHERE trim(COVERAGE_ID) = ? and KDEF = 'Y' ");
                return key_def_query.ToString();
            }

            key_def_query.Append("SELECT KDEF as data FROM PCOMP_GWCMPAUX WHERE rtrim(COVERAGE_ID) = ? and KDEF = 'Y' ");
            return key_def_query.ToString();
        }

        /// <summary>
        /// An existence check on the modalized flag for a coverage id: 'Y' when set, no row
        /// otherwise.
        /// </summary>
        public static string Modalized_SQL()
        {
            StringBuilder key_def_query = new StringBuilder();
            if (isSqliteContext)
            {
                key_def_query.Append("SELECT p.modalized as data FROM PCOMP_GWCMPAUX p WHERE trim(p.COVERAGE_ID) = ? and p.modalized = 'Y' ");
                return key_def_query.ToString();
            }

            key_def_query.Append("SELECT p.modalized as data FROM PCOMP_GWCMPAUX p WHERE rtrim(p.COVERAGE_ID) = ? and p.modalized = 'Y' ");
            return key_def_query.ToString();

        }

        /// <summary>
        /// Works like Modalized_SQL but also binds the product id first, so the same coverage under
        /// another product is not counted.
        /// </summary>
        public static string Modalized_SQL_By_Product_and_CoverageId()
        {
            StringBuilder key_def_query = new StringBuilder();
            if (isSqliteContext)
            {
                key_def_query.Append("SELECT p.modalized as data FROM PCOMP_GWCMPAUX p WHERE trim(p.PRODUCT_ID) = ? and trim(p.COVERAGE_ID) = ? and p.modalized = 'Y' ");
                return key_def_query.ToString();
            }

            key_def_query.Append("SELECT p.modalized as data FROM PCOMP_GWCMPAUX p WHERE rtrim(p.PRODUCT_ID) = ? and rtrim(p.COVERAGE_ID) = ? and p.modalized = 'Y' ");
            return key_def_query.ToString();
        }

        /// <summary>
        /// Returns all GWCEXPUAX rows for a coverage, ordered by IDX.
        /// </summary>
        public static string GWCEXPUAX_SQL()
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("select * from GWCEXPUAX where trim(COVERAGE_ID) = ?   order by IDX");
                return output.ToString();
            }
            output.Append("select * from GWCEXPUAX where rtrim(COVERAGE_ID) = ?   order by IDX");
            return output.ToString();
        }

        /// <summary>
        /// Returns all UWCLSFields rows for a product code, ordered by id and then value order.
        /// </summary>
        public static string UWCLSFields_SQL()
        {
            StringBuilder output = new StringBuilder();
            if (isSqliteContext)
            {
                output.Append("select * from UWCLSFields where trim(product_code) = ? order by id, fieldval_order");
                return output.ToString();
            }

            output.Append("select * from UWCLSFields where rtrim(product_code) = ? order by id, fieldval_order");
            return output.ToString();

        }

        /// <summary>
        /// Splits an agent code into a two-character company, a one-character division and the rest
        /// as agent number, each trimmed, so 'AB1234' gives 'AB', '1' and '234'. The pieces are
        /// written into the SQL as quoted literals, and each single quote is doubled so it stays
        /// inside its literal. A code shorter than three characters makes Substring throw
        /// ArgumentOutOfRangeException, and exactly three characters gives an empty agent number.
        /// </summary>
        public static string AgentInfo(string agentCode)
        {
            string company = agentCode.Substring(0, 2).Trim().Replace("'", "''");
            string division = agentCode.Substring(2, 1).Trim().Replace("'", "''");
            string agent_nbr = agentCode.Substring(3).Trim().Replace("'", "''");
            StringBuilder output = new StringBuilder();
            output.Append("SELECT agent_id,company,division,agent_nbr,first_name,last_name,middle_name,email,status_code,status_date FROM [agent_portal].[dbo].[t_ap_agent] WHERE company='" + company + "' AND division='" + division + "' AND agent_nbr='" + agent_nbr + "'");
            return output.ToString();
        }

        /// <summary>
        /// Reads config_constants rows for one bound key; both dialects get the same text.
        /// </summary>
        public static string ConfigConstants_SQL()
        {
            StringBuilder output = new StringBuilder();
            var b = isSqliteContext;

            output.Append("SELECT * from config_constants where const_key = ? ");
            return output.ToString();
        }

    }
}
