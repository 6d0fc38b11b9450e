using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using Xamarin.Forms;
namespace MobileAgentPortal
{
    /// <summary>
    /// Keeps no mutable state of its own; everything it works on lives in the arguments, in
    /// DRABEVOApp, and in the question objects, which both overloads change in place while building
    /// the page.
    /// </summary>
    public static class PersonalInfoPageHelper
    {
        /// <summary>
        /// Compared by exact string equality against screen_section_condition_display, and also
        /// handed to Validator.ComputeCondition as the condition itself, to decide per product
        /// whether the dependents block is expanded.
        /// </summary>
        private const string DEPENDENTS_CONDITION = "PolicyControl/Dependents==True";
        /// <summary>
        /// Finds every run of digits; used to pull the ids out of a required-condition string
        /// before they are shifted for a copied set.
        /// </summary>
        private const string REGEXP_INT = @"\d+";
        /// <summary>
        /// Anchored pattern for K followed by exactly one digit: K2 and K9 match, K10 and K1a do
        /// not. The visibility pass pairs it with a separate check that excludes K1.
        /// </summary>
        private const string DEPENDENT_SECTION_MAPPING_NAME_REGEXP = @"^K\d$";
        /// <summary>
        /// Section id of the base dependents set; copies use 1001 to 1008 and the add link uses
        /// 999. Beneficiary groups use bands at 2000, 3000, 4000 and 5000, with the link one below
        /// and copies up to base + 5, so no two groups share a section id. The value is also the
        /// multiplier for spouse primary condition ids, matching the literal 1000 in those copies'
        /// own ids.
        /// </summary>
        private const int DEPENDENT_SECTION_BASE = 1000;

        /// <summary>
        /// Builds the page for the given screen from DRABEVOApp.SelectedProducts and
        /// DRABEVOApp.PolicyXML[0]. clientJavascript is appended to rather than reset, so any text
        /// it holds on entry stays in front of the generated checks; ScreenQuestions is replaced
        /// with the final sorted list.
        /// </summary>
        public static string GetScreenHtml(string data, Screen_Navigation screen, ref string clientJavascript, ref List<IQuestions> ScreenQuestions)
        {
        
            // Accumulates the questions of all products; the first non-empty product list becomes
            // this list, and later ones are merged into it.
            List<PageQuestions> AppQues= new List<PageQuestions>();


            List<PageQuestions> AppQuesTemp = new List<PageQuestions>();
            string screensJSON = "";
            // Each product is loaded and expanded on its own list, so the block indices found
            // below always refer to that product's questions alone.
            foreach (products p in DRABEVOApp.SelectedProducts)
            {
                List<PageQuestions> productQuestions = new List<PageQuestions>();

                // Rows for this product's category on the current screen; the resulting list is
                // grown in place by the inserts below.
                productQuestions = DRABEVOApp.Database.GetApplQuestions(p.category_id,screen.id).ToList<PageQuestions>();


                foreach (var appQuesObj in productQuestions)
                {
                    // A calendar control type that carries arguments in parentheses is rewritten
                    // against the policy's issue date. This runs before expansion, so every cloned
                    // copy inherits the rewritten control_type and is not rewritten again.
                    if (appQuesObj.control_type.StartsWith("calendar") && appQuesObj.control_type.Contains("("))
                    {
                        appQuesObj.control_type = Validator.GetClientSideTransformationForDate(appQuesObj.control_type, DRABEVOApp.PolicyXML[0].PolicyControl.IssuedDate, false);
                    }
                }
                // Dependents expand only when some question carries the exact dependents condition
                // and that condition evaluates true for this product's product_code. Otherwise the
                // rows keep their loaded values as a single set with no link row.
                if(productQuestions.Any(q => q.screen_section_condition_display == DEPENDENTS_CONDITION && Validator.ComputeCondition(DEPENDENTS_CONDITION, false, DRABEVOApp.PolicyXML[0], p.product_code)))
                {
                    // The block runs from the first to the last row with the condition; rows
                    // between them are copied too, whatever their condition, so the block is taken
                    // to be contiguous.
                    var depStart = productQuestions.FindIndex(q=> q.screen_section_condition_display == DEPENDENTS_CONDITION);
                    var depEnd = productQuestions.FindLastIndex(q=> q.screen_section_condition_display == DEPENDENTS_CONDITION);
                    // Copies go right after the block. Every insert lands at depEnd + 1 or later,
                    // so the originals keep their indices and the inner loop reads originals,
                    // never earlier copies, on every pass.
                    var depInsertPosition = depEnd + 1;

                    var multiple = 1;
                    // Eight passes: i counts 9 down to 2 while multiple counts 2 up to 9. The
                    // first pass has i = 9 and multiple = 2, giving section 1008; the last has i =
                    // 2 and multiple = 9, giving section 1001. Copies are inserted in pass order,
                    // and the final sort by section_id is what arranges them.
                    for( var i = 9; i >= 2; i--)
                    {
                        multiple++;
                        for (var idx = depStart; idx <= depEnd; idx++)
                        {
                            var inserted = productQuestions[idx];
                            // Each copy shifts the id by i, takes section 1000 + i - 1, and
                            // replaces every character 1 in mapping_name_type with multiple, so K1
                            // becomes K2 on the first pass. question_is_required is not set here;
                            // the required pass later computes it from the copy's shifted
                            // condition.
                            var dep = new PageQuestions{
                                question_order = inserted.question_order,
                                category_id = inserted.category_id,
                                id = inserted.id + i,
                                question_name = inserted.question_name,
                                type = inserted.type,
                                control_type = inserted.control_type,
                                encrypted = inserted.encrypted,
                                section_id = DEPENDENT_SECTION_BASE + i - 1,
                                order = inserted.order,
                                display_name = inserted.display_name,
                                mapping_object = inserted.mapping_object,
                                mapping_field = inserted.mapping_field,
                                screen_id = inserted.screen_id,
                                description = inserted.description,
                                question_value = inserted.question_value,
                                cat_ss_categoryId = inserted.cat_ss_categoryId,
                                screen_section_condition_display = inserted.screen_section_condition_display,
                                mapping_name_type = inserted.mapping_name_type.Replace("1",multiple.ToString()),
                                screen_section_order = inserted.screen_section_order,
                                isVisible = idx == depStart ? false : true,
                                question_text = inserted.question_text,
                                question_condition_required = inserted.question_condition_required
                                };
                            // Ids inside the copy's required-condition are shifted by the same
                            // formula as the copy's own id, so the condition points at sibling
                            // copies in the same set. Every digit run counts, including those
                            // inside mapping names after the #: a K1 there yields 1 and, with i =
                            // 9, becomes K10.
                            var ids = System.Text.RegularExpressions.Regex.Matches(dep.question_condition_required, REGEXP_INT).GetEnumerator();
                            var foundIds = new List<int>();
                            while(ids.MoveNext()) {
                                var id = int.Parse(ids.Current.ToString());
                                foundIds.Add(id);
                            }
                            // Sorting in descending order puts each shifted id above every id still
                            // to come, so the loop below never shifts an id twice.
                            foundIds = foundIds.OrderByDescending(a=> a).ToList();
                            foreach(var id in foundIds) {
                                // Each id is replaced only where it stands as a whole number. For
                                // example, with ids 12 and 123 and i = 9, the 123 becomes 132 and
                                // the 12 becomes 21.
                                dep.question_condition_required = System.Text.RegularExpressions.Regex.Replace(dep.question_condition_required, @"(?<!\d)" + id + @"(?!\d)", (id + i).ToString());
                            }
                            // Inserts at the running position and advances it, keeping the copies
                            // of one pass in block order and each pass after the previous one.
                            productQuestions.Insert(depInsertPosition++,dep);
                        }
                    }
                    // Turns the originals into the base set once all copies are made; the
                    // condition is cleared only now because the copies needed it unshifted. A
                    // non-blank condition marks the row required, and with the condition empty, no
                    // client script is emitted for it later.
                    for (var idx = depStart; idx <= depEnd; idx++)
                    {
                        productQuestions[idx].question_is_required = !string.IsNullOrWhiteSpace(productQuestions[idx].question_condition_required);
                        productQuestions[idx].question_condition_required = string.Empty;
                        productQuestions[idx].section_id = DEPENDENT_SECTION_BASE;
                    }
                    // Inserting at depStart pushes the block down one place. The argument is built
                    // before Insert runs, so screen_section_order comes from the first original
                    // row. Section 999 and question_order Int32.MinValue make the sort put this
                    // link row ahead of the whole dependents group; question_value holds the
                    // script call text AddDependent(this).
                    productQuestions.Insert(depStart, new PageQuestions
                        {
                            question_order = Int32.MinValue,
                            category_id = -1,
                            id = -1,
                            question_name = "",
                            type = "",
                            control_type = "link",
                            encrypted = false,
                            section_id = 999,
                            order = -1,
                            display_name = "Click to add dependent",
                            mapping_object = "",
                            mapping_field = "",
                            screen_id = Int32.MaxValue,
                            description = "",
                            question_value = @"AddDependent(this)",
                            cat_ss_categoryId = -1,
                            screen_section_condition_display = "",
                            mapping_name_type = "",
                            screen_section_order = productQuestions[depStart].screen_section_order,
                            isVisible = true,
                            question_text = "",
                            question_condition_required = ""
                        });
                }
                /*
                      Primary Beneficiaries with mutiplier = 6
                */
                if(productQuestions.Any(q=>q.question_condition_display == "PrimaryBeneficiaryTable"))
                {
                  // No condition is evaluated for beneficiaries: any row whose
                  // question_condition_display is exactly PrimaryBeneficiaryTable triggers
                  // expansion.
                  var primStart = productQuestions.FindIndex(q=> q.question_condition_display == "PrimaryBeneficiaryTable");
                  var primEnd = productQuestions.FindLastIndex(q=> q.question_condition_display == "PrimaryBeneficiaryTable");
                  var primInsertPosition = primEnd + 1;
                  var primMultiple = 1;
                    // Five passes, with i from 6 to 2 and primMultiple from 2 to 6. With i = 6 the
                    // copy gets section 2005 and display suffix 2; with i = 2 it gets section 2001
                    // and suffix 6.
                    for( var i = 6; i >= 2; i--)
                    {
                        primMultiple++;
                        for (var idx = primStart; idx <= primEnd; idx++)
                        {
                            var inserted = productQuestions[idx];
                            // Rows inside the span with another question_condition_display are not
                            // copied, but the loop after the passes still moves them to section
                            // 2000.
                            if(inserted.question_condition_display != "PrimaryBeneficiaryTable")
                                continue;
                            // Ids scale by ten plus i, so question 45 yields 456, 455, 454, 453
                            // and 452. The display suffix is how the visibility pass tells copies
                            // from the base row. mapping_name_type is unchanged, so copies differ
                            // from one another by section_id. question_is_required is taken from
                            // the original.
                            var prim = new PageQuestions{
                                question_order = inserted.question_order,
                                category_id = inserted.category_id,
                                id = inserted.id*10 + i,
                                question_name = inserted.question_name,
                                type = inserted.type,
                                control_type = inserted.control_type,
                                encrypted = inserted.encrypted,
                                section_id = 2000 + i - 1,
                                order = inserted.order,
                                display_name = inserted.display_name,
                                mapping_object = inserted.mapping_object,
                                mapping_field = inserted.mapping_field,
                                screen_id = inserted.screen_id,
                                description = inserted.description,
                                question_value = inserted.question_value,
                                cat_ss_categoryId = inserted.cat_ss_categoryId,
                                screen_section_condition_display = inserted.screen_section_condition_display,
                                mapping_name_type = inserted.mapping_name_type,
                                screen_section_order = inserted.screen_section_order,
                                isVisible = idx == primStart ? false : true,
                                question_is_required = inserted.question_is_required,
                                question_text = inserted.question_text,
                                question_condition_required = inserted.question_condition_required,
                                question_condition_display = inserted.question_condition_display + primMultiple.ToString()
                                };
                            var ids = System.Text.RegularExpressions.Regex.Matches(prim.question_condition_required, REGEXP_INT).GetEnumerator();
                            var foundIds = new List<int>();
                            while(ids.MoveNext()) {
                                var id = int.Parse(ids.Current.ToString());
                                foundIds.Add(id);
                            }
                            foundIds = foundIds.OrderByDescending(a=> a).ToList();
                            foreach(var id in foundIds) {
                                // Condition ids get the same id * 10 + i shift, so a reference to
                                // 45 in the copy made with i = 6 becomes 456, the copy of 45 in
                                // that same set.
                                prim.question_condition_required = System.Text.RegularExpressions.Regex.Replace(prim.question_condition_required, @"(?<!\d)" + id + @"(?!\d)", (id * 10 + i).ToString());
                            }
                            productQuestions.Insert(primInsertPosition++,prim);
                        }
                    }
                    // Originals become the base set in section 2000 with the condition cleared;
                    // here question_is_required keeps its loaded value rather than being derived
                    // from the condition.
                    for (var idx = primStart; idx <= primEnd; idx++)
                    {
                        productQuestions[idx].question_condition_required = string.Empty;
                        productQuestions[idx].section_id = 2000;
                    }
                    // Link row at section 1999 with the smallest question_order, which sorts it
                    // ahead of the primary beneficiary group; screen_section_order is read from
                    // the first original row before the insert.
                    productQuestions.Insert(primStart, new PageQuestions
                        {
                            question_order = Int32.MinValue,
                            category_id = -1,
                            id = -1,
                            question_name = "",
                            type = "",
                            control_type = "link",
                            encrypted = false,
                            section_id = 1999,
                            order = -1,
                            display_name = "Click to add primary beneficiary",
                            mapping_object = "",
                            mapping_field = "",
                            screen_id = Int32.MaxValue,
                            description = "",
                            question_value = @"AddBeneficiary(this,'Applicant Primary')",
                            cat_ss_categoryId = -1,
                            screen_section_condition_display = "",
                            mapping_name_type = "",
                            screen_section_order = productQuestions[primStart].screen_section_order,
                            isVisible = true,
                            question_text = "",
                            question_condition_required = ""
                        });
                }
                
                /*
                      Contigent Beneficiaries with mutiplier = 6
                */
                if(productQuestions.Any(q=>q.question_condition_display == "ContingentBeneficiaryTable"))
                {
                  // Contingent beneficiaries follow the primary pattern, with sections in the 3000
                  // band and ids scaled by 100.
                  var contStart = productQuestions.FindIndex(q=> q.question_condition_display == "ContingentBeneficiaryTable");
                  var contEnd = productQuestions.FindLastIndex(q=> q.question_condition_display == "ContingentBeneficiaryTable");
                  var contInsertPosition = contEnd + 1;
                    // Counts 2 to 6 alongside i and supplies the display suffix of each copy set.
                    var age = 1;
                    for( var i = 6; i >= 2; i--)
                    {
                        age++;
                        for (var idx = contStart; idx <= contEnd; idx++)
                        {
                            var inserted = productQuestions[idx];
                            // Rows whose question_name ends with 2 are not copied; they appear
                            // only in the base set, where the loop after the passes still clears
                            // their condition and moves them to section 3000.
                            if(inserted.question_name.EndsWith("2"))
                                continue;
                            if(inserted.question_condition_display != "ContingentBeneficiaryTable")
                                continue;
                            // Ids scale by 100 plus i: 45 yields 4506 with i = 6 and 4502 with i =
                            // 2, in sections 3005 down to 3001.
                            var cont = new PageQuestions{
                                question_order = inserted.question_order,
                                category_id = inserted.category_id,
                                id = inserted.id*100 + i,
                                question_name = inserted.question_name,
                                type = inserted.type,
                                control_type = inserted.control_type,
                                encrypted = inserted.encrypted,
                                section_id = 3000 + i - 1,
                                order = inserted.order,
                                display_name = inserted.display_name,
                                mapping_object = inserted.mapping_object,
                                mapping_field = inserted.mapping_field,
                                screen_id = inserted.screen_id,
                                description = inserted.description,
                                question_value = inserted.question_value,
                                cat_ss_categoryId = inserted.cat_ss_categoryId,
                                screen_section_condition_display = inserted.screen_section_condition_display,
                                mapping_name_type = inserted.mapping_name_type,
                                screen_section_order = inserted.screen_section_order,
                                isVisible = idx == contStart ? false : true,
                                question_text = inserted.question_text,
                                question_condition_required = inserted.question_condition_required,
                                question_condition_display = inserted.question_condition_display + age.ToString()
                                };
                            var ids = System.Text.RegularExpressions.Regex.Matches(cont.question_condition_required, REGEXP_INT).GetEnumerator();
                            var foundIds = new List<int>();
                            while(ids.MoveNext()) {
                                var id = int.Parse(ids.Current.ToString());
                                foundIds.Add(id);
                            }
                            foundIds = foundIds.OrderByDescending(a=> a).ToList();
                            foreach(var id in foundIds) {
                                // Same shift for condition ids, so a 45 in the condition becomes
                                // 4506 in the i = 6 copy.
                                cont.question_condition_required = System.Text.RegularExpressions.Regex.Replace(cont.question_condition_required, @"(?<!\d)" + id + @"(?!\d)", (id * 100 + i).ToString());
                            }
                            productQuestions.Insert(contInsertPosition++,cont);
                        }
                    }
                    // As for dependents, a non-blank condition on an original marks it required
                    // before the condition is cleared, and every row in the span moves to section
                    // 3000.
                    for (var idx = contStart; idx <= contEnd; idx++)
                    {
                        productQuestions[idx].question_is_required = !string.IsNullOrWhiteSpace(productQuestions[idx].question_condition_required);
                        productQuestions[idx].question_condition_required = string.Empty;
                        productQuestions[idx].section_id = 3000;
                    }
                    // Link row at section 2999, just ahead of the contingent group in the sort.
                    productQuestions.Insert(contStart, new PageQuestions
                        {
                            question_order = Int32.MinValue,
                            category_id = -1,
                            id = -1,
                            question_name = "",
                            type = "",
                            control_type = "link",
                            encrypted = false,
                            section_id = 2999,
                            order = -1,
                            display_name = "Click to add contingent beneficiary",
                            mapping_object = "",
                            mapping_field = "",
                            screen_id = Int32.MaxValue,
                            description = "",
                            question_value = @"AddBeneficiary(this,'Applicant Contingent')",
                            cat_ss_categoryId = -1,
                            screen_section_condition_display = "",
                            mapping_name_type = "",
                            screen_section_order = productQuestions[contStart].screen_section_order,
                            isVisible = true,
                            question_text = "",
                            question_condition_required = ""
                        });
                }

                /*
                      Spouse Primary Beneficiaries
                */
                if(DRABEVOApp.PolicyXML[0].PolicyControl.Spouse == "True")
                {
                    // Spouse groups are expanded only when PolicyControl.Spouse is exactly the
                    // string True; otherwise those rows stay as one loaded set without a link row.
                    if(productQuestions.Any(q=>q.question_condition_display == "SPPrimaryBeneficiaryTable"))
                    {
                      var spprimStart = productQuestions.FindIndex(q=> q.question_condition_display == "SPPrimaryBeneficiaryTable");
                      var spprimEnd = productQuestions.FindLastIndex(q=> q.question_condition_display == "SPPrimaryBeneficiaryTable");
                      var spprimInsertPosition = spprimEnd + 1;
                      var spprimMultiple = 1;
                        for( var i = 6; i >= 2; i--)
                        {
                            spprimMultiple++;
                            for (var idx = spprimStart; idx <= spprimEnd; idx++)
                            {
                                var inserted = productQuestions[idx];
                                if(inserted.question_condition_display != "SPPrimaryBeneficiaryTable")
                                    continue;
                                // Ids scale by 1000 plus i, so 45 yields 45006 down to 45002, in
                                // sections 4005 down to 4001.
                                var spprim = new PageQuestions{
                                    question_order = inserted.question_order,
                                    category_id = inserted.category_id,
                                    id = inserted.id*1000 + i,
                                    question_name = inserted.question_name,
                                    type = inserted.type,
                                    control_type = inserted.control_type,
                                    encrypted = inserted.encrypted,
                                    section_id = 4000 + i - 1,
                                    order = inserted.order,
                                    display_name = inserted.display_name,
                                    mapping_object = inserted.mapping_object,
                                    mapping_field = inserted.mapping_field,
                                    screen_id = inserted.screen_id,
                                    description = inserted.description,
                                    question_value = inserted.question_value,
                                    cat_ss_categoryId = inserted.cat_ss_categoryId,
                                    screen_section_condition_display = inserted.screen_section_condition_display,
                                    mapping_name_type = inserted.mapping_name_type,
                                    screen_section_order = inserted.screen_section_order,
                                    isVisible = idx == spprimStart ? false : true,
                                    question_text = inserted.question_text,
                                    question_condition_required = inserted.question_condition_required,
                                    question_condition_display = inserted.question_condition_display + spprimMultiple.ToString()
                                    };
                                var ids = System.Text.RegularExpressions.Regex.Matches(spprim.question_condition_required, REGEXP_INT).GetEnumerator();
                                var foundIds = new List<int>();
                                while(ids.MoveNext()) {
                                    var id = int.Parse(ids.Current.ToString());
                                    foundIds.Add(id);
                                }
                                foundIds = foundIds.OrderByDescending(a=> a).ToList();
                                foreach(var id in foundIds) {
                                    // DEPENDENT_SECTION_BASE is 1000, the same factor as in the
                                    // copy's own id, so condition references stay within the set:
                                    // 45 becomes 45006 for i = 6.
                                    spprim.question_condition_required = System.Text.RegularExpressions.Regex.Replace(spprim.question_condition_required, @"(?<!\d)" + id + @"(?!\d)", (id * DEPENDENT_SECTION_BASE + i).ToString());
                                }
                                productQuestions.Insert(spprimInsertPosition++,spprim);
                            }
                        }
                        // Originals form the base spouse primary set in section 4000 and are
                        // marked required when their condition was non-blank.
                        for (var idx = spprimStart; idx <= spprimEnd; idx++)
                        {
                            productQuestions[idx].question_is_required = !string.IsNullOrWhiteSpace(productQuestions[idx].question_condition_required);
                            productQuestions[idx].question_condition_required = string.Empty;
                            productQuestions[idx].section_id = 4000;
                        }
                        // Link row at section 3999, sorted ahead of the spouse primary group.
                        productQuestions.Insert(spprimStart, new PageQuestions
                            {
                                question_order = Int32.MinValue,
                                category_id = -1,
                                id = -1,
                                question_name = "",
                                type = "",
                                control_type = "link",
                                encrypted = false,
                                section_id = 3999,
                                order = -1,
                                display_name = "Click to add spouse primary beneficiary",
                                mapping_object = "",
                                mapping_field = "",
                                screen_id = Int32.MaxValue,
                                description = "",
                                question_value = @"AddBeneficiary(this,'Applicant 2/Spouse Primary')",
                                cat_ss_categoryId = -1,
                                screen_section_condition_display = "",
                                mapping_name_type = "",
                                screen_section_order = productQuestions[spprimStart].screen_section_order,
                                isVisible = true,
                                question_text = "",
                                question_condition_required = ""
                            });
                    }
                    
                    /*
                          Spouse Contigent Beneficiaries
                    */
                    if(productQuestions.Any(q=>q.question_condition_display == "SPContingentBeneficiaryTable"))
                    {
                      // Spouse contingent rows expand like applicant contingent rows, but with ids
                      // scaled by 10000 and sections in the 5000 band.
                      var spcontStart = productQuestions.FindIndex(q=> q.question_condition_display == "SPContingentBeneficiaryTable");
                      var spcontEnd = productQuestions.FindLastIndex(q=> q.question_condition_display == "SPContingentBeneficiaryTable");
                      var spcontInsertPosition = spcontEnd + 1;
                        var spage = 1;
                        for( var i = 6; i >= 2; i--)
                        {
                            spage++;
                            for (var idx = spcontStart; idx <= spcontEnd; idx++)
                            {
                                var inserted = productQuestions[idx];
                                // Names ending with 2 are left out of the copies here as well.
                                if(inserted.question_name.EndsWith("2"))
                                    continue;
                                if(inserted.question_condition_display != "SPContingentBeneficiaryTable")
                                    continue;
                                // Ids scale by 10000 plus i: 45 yields 450006 with i = 6, in
                                // section 5005.
                                var spcont = new PageQuestions{
                                    question_order = inserted.question_order,
                                    category_id = inserted.category_id,
                                    id = inserted.id*10000 + i,
                                    question_name = inserted.question_name,
                                    type = inserted.type,
                                    control_type = inserted.control_type,
                                    encrypted = inserted.encrypted,
                                    section_id = 5000 + i - 1,
                                    order = inserted.order,
                                    display_name = inserted.display_name,
                                    mapping_object = inserted.mapping_object,
                                    mapping_field = inserted.mapping_field,
                                    screen_id = inserted.screen_id,
                                    description = inserted.description,
                                    question_value = inserted.question_value,
                                    cat_ss_categoryId = inserted.cat_ss_categoryId,
                                    screen_section_condition_display = inserted.screen_section_condition_display,
                                    mapping_name_type = inserted.mapping_name_type,
                                    screen_section_order = inserted.screen_section_order,
                                    isVisible = idx == spcontStart ? false : true,
                                    question_text = inserted.question_text,
                                    question_condition_required = inserted.question_condition_required,
                                    question_condition_display = inserted.question_condition_display + spage.ToString()
                                    };
                                var ids = System.Text.RegularExpressions.Regex.Matches(spcont.question_condition_required, REGEXP_INT).GetEnumerator();
                                var foundIds = new List<int>();
                                while(ids.MoveNext()) {
                                    var id = int.Parse(ids.Current.ToString());
                                    foundIds.Add(id);
                                }
                                foundIds = foundIds.OrderByDescending(a=> a).ToList();
                                foreach(var id in foundIds) {
                                    // Condition ids use the same 10000 factor, keeping references
                                    // inside the copy set.
                                    spcont.question_condition_required = System.Text.RegularExpressions.Regex.Replace(spcont.question_condition_required, @"(?<!\d)" + id + @"(?!\d)", (id * 10000 + i).ToString());
                                }
                                productQuestions.Insert(spcontInsertPosition++,spcont);
                            }
                        }
                        // Base spouse contingent set in section 5000, required when the original
                        // condition was non-blank.
                        for (var idx = spcontStart; idx <= spcontEnd; idx++)
                        {
                            productQuestions[idx].question_is_required = !string.IsNullOrWhiteSpace(productQuestions[idx].question_condition_required);
                            productQuestions[idx].question_condition_required = string.Empty;
                            productQuestions[idx].section_id = 5000;
                        }
                        // Link row at section 4999, sorted ahead of the spouse contingent group.
                        productQuestions.Insert(spcontStart, new PageQuestions
                            {
                                question_order = Int32.MinValue,
                                category_id = -1,
                                id = -1,
                                question_name = "",
                                type = "",
                                control_type = "link",
                                encrypted = false,
                                section_id = 4999,
                                order = -1,
                                display_name = "Click to add contingent beneficiary",
                                mapping_object = "",
                                mapping_field = "",
                                screen_id = Int32.MaxValue,
                                description = "",
                                question_value = @"AddBeneficiary(this,'Applicant 2/Spouse Contingent')",
                                cat_ss_categoryId = -1,
                                screen_section_condition_display = "",
                                mapping_name_type = "",
                                screen_section_order = productQuestions[spcontStart].screen_section_order,
                                isVisible = true,
                                question_text = "",
                                question_condition_required = ""
                            });
                    }
                }

                // The first non-empty product list becomes AppQues itself. Later lists are merged
                // with Union under PageQuestionsComparer, which yields each distinct element once
                // in order of first appearance, so where the comparer finds two questions equal,
                // the one already in AppQues is kept.
                if(AppQues.Count > 0)
                {
                    AppQues = AppQues.Union(productQuestions,new PageQuestionsComparer()).ToList();
                }
                else
                {
                    AppQues = productQuestions;

                }
            }

            // Within one screen_section_order, the section bands place each link row, then its
            // base set, then copies from base + 1 upward, and question_order orders rows inside a
            // section. The sort is stable, so rows with equal keys keep their merged order.
            AppQues = AppQues.OrderBy(o=> o.screen_section_order).ThenBy(o=> o.section_id).ThenBy(o=> o.question_order).ToList();
            // Receives the sorted questions, the screen and the first policy. The list passed
            // holds the same question objects as AppQues, and the checks below read each
            // question's xml_response.
            PolicyXMLHelper.PopulateResponse(AppQues.ToList<IQuestions>(), screen, DRABEVOApp.PolicyXML[0]);

            // Every branch below assigns isVisible, so each question's final visibility is decided
            // here; the required state and the client script follow for each question.
            foreach (var appQuesObj in AppQues)
            {
                //Initialize projectID here

                int projectID = appQuesObj.category_id ?? -1;
                // for spouse primary beneficiaries - display the spouse primary benificiaries - in case user updates to spouse = true after submitting a policy
                if(DRABEVOApp.PolicyXML[0].PolicyControl.Spouse == "True" && appQuesObj.question_condition_display != null && appQuesObj.question_condition_display.StartsWith("SPPrimaryBeneficiaryTable"))
                {
                    // The exact name marks the base spouse primary set, which is shown and marked
                    // required whenever the spouse flag is on; that required value is then the
                    // starting value of the required pass below.
                    if(appQuesObj.question_condition_display == "SPPrimaryBeneficiaryTable")
                    {
                        appQuesObj.isVisible = true;
                        appQuesObj.question_is_required = true;
                    }
                    else
                    {
                        // A numbered copy is shown only when some question with the same
                        // mapping_name_type and section_id already has a non-blank saved response.
                        // Copies share mapping names but not sections, so in effect this looks for
                        // a response within that copy set: a row in section 4005 stays hidden
                        // until a row keyed the same in 4005 holds one.
                        appQuesObj.isVisible = AppQues.Any(q=> q.mapping_name_type == appQuesObj.mapping_name_type && q.section_id == appQuesObj.section_id  && !string.IsNullOrWhiteSpace(q.xml_response));
                    }
                }
                else if(DRABEVOApp.PolicyXML[0].PolicyControl.Spouse == "True" && appQuesObj.question_condition_display != null && appQuesObj.question_condition_display.StartsWith("SPContingentBeneficiaryTable"))
                {
                    // The base spouse contingent set is shown while the spouse flag is on; unlike
                    // the primary base, required is not forced here.
                    if(appQuesObj.question_condition_display == "SPContingentBeneficiaryTable")
                        appQuesObj.isVisible = true;
                    else
                    {
                        // Copy sets appear only once a matching row in the same section holds a
                        // saved response, as for spouse primary copies.
                        appQuesObj.isVisible = AppQues.Any(q=> q.mapping_name_type == appQuesObj.mapping_name_type && q.section_id == appQuesObj.section_id && !string.IsNullOrWhiteSpace(q.xml_response));
                    }
                }
                else if(appQuesObj.question_condition_display != null && appQuesObj.question_condition_display.StartsWith("PrimaryBeneficiaryTable"))
                {
                    // The SP-prefixed names do not start with PrimaryBeneficiaryTable, so when the
                    // spouse flag is off those rows fall through to the later branches.
                    if(appQuesObj.question_condition_display == "PrimaryBeneficiaryTable")
                        appQuesObj.isVisible = true;
                    else
                    {
                        // Same per-section response check for primary copies, e.g. section 2005
                        // rows show once a row with their mapping name in 2005 has a response.
                        appQuesObj.isVisible = AppQues.Any(q=> q.mapping_name_type == appQuesObj.mapping_name_type && q.section_id == appQuesObj.section_id  && !string.IsNullOrWhiteSpace(q.xml_response));
                    }
                }
                else if(appQuesObj.question_condition_display != null && appQuesObj.question_condition_display.StartsWith("ContingentBeneficiaryTable"))
                {
                    if(appQuesObj.question_condition_display == "ContingentBeneficiaryTable")
                        appQuesObj.isVisible = true;
                    else
                    {
                        // Contingent copies in sections 3001 to 3005 follow the same per-section
                        // response rule.
                        appQuesObj.isVisible = AppQues.Any(q=> q.mapping_name_type == appQuesObj.mapping_name_type && q.section_id == appQuesObj.section_id && !string.IsNullOrWhiteSpace(q.xml_response));
                    }
                }
                else if(Regex.IsMatch(appQuesObj.mapping_name_type, DEPENDENT_SECTION_MAPPING_NAME_REGEXP) && appQuesObj.mapping_name_type != "K1")
                {
                    // Dependent copies, whose mapping names run from K2 to K9, are shown only when
                    // some question with the same mapping name has a saved response. section_id is
                    // not compared, so rows sharing a mapping name show or hide together. K1 rows
                    // go to the general branch.
                    appQuesObj.isVisible = AppQues.Any(q=> q.mapping_name_type == appQuesObj.mapping_name_type && !string.IsNullOrWhiteSpace(q.xml_response));
                }
                else
                {
                    // All other rows need both the section condition and the question condition to
                    // hold; both calls run even when the first yields false.
                    appQuesObj.isVisible = Validator.ComputeCondition(appQuesObj.screen_section_condition_display, true, DRABEVOApp.PolicyXML[0], projectID);
                    appQuesObj.isVisible &= Validator.ComputeCondition(appQuesObj.question_condition_display, true, DRABEVOApp.PolicyXML[0], projectID);
                }

                // Check for conditional required
                // question_condition_required will be in the format {ConditionToExtractBool}#{CommaSeperatedListOfMapingNames}
                // if the required case is satisfied, we need to disable all -- need to disable next  button as soon as page loads -- need to do it client side
                appQuesObj.question_condition_required = string.IsNullOrEmpty(appQuesObj.question_condition_required) ? string.Empty : appQuesObj.question_condition_required;
                // Only the text before the first # is evaluated; with no #, the whole string is,
                // and an empty string splits into one empty piece. The current
                // question_is_required is passed as the second argument.
                appQuesObj.question_is_required = Validator.ComputeCondition(appQuesObj.question_condition_required.Split('#')[0], appQuesObj.question_is_required, DRABEVOApp.PolicyXML[0], projectID);

                // Client script is generated only for visible rows whose condition carries text
                // after #; base rows of expanded groups have an empty condition by now and get
                // none.
                if(appQuesObj.question_condition_required.IndexOf('#') != -1 && appQuesObj.isVisible)
                {
                    // The field key is question_name, then $ and question_value for select
                    // controls, then $ and the id: a select named Gender with value M and id 42
                    // gives Gender$M$42, and a text box named City with id 7 gives City$7.
                    clientJavascript += Validator.GetClientSideScriptForRequiredValidation(appQuesObj.question_condition_required, appQuesObj.question_name + (appQuesObj.control_type == "select" ? "$" + appQuesObj.question_value : string.Empty) + "$" + appQuesObj.id.ToString(), false) ;
                }

            }


            screensJSON= JsonConvert.SerializeObject(AppQues, Formatting.None, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml });
            // Callers get the final sorted and expanded list, typed as IQuestions.
            ScreenQuestions = AppQues.ToList<IQuestions>();
            // The state list from the database is placed in the page as JSON alongside the
            // questions.
            string statedata = JsonConvert.SerializeObject(DRABEVOApp.Database.GetStates().ToArray(), Formatting.None);

            Config objConfig = new Config();
            // The template is chosen by the screen's html_file.
            string screenHtmltext = objConfig.GetHtml(screen.html_file);
            // The template's literal GetAppPageData() and GetStateData() texts are replaced by the
            // JSON itself, so the page's script receives the data inline; every occurrence is
            // replaced.
            screenHtmltext = screenHtmltext.Replace("GetAppPageData()", screensJSON).Replace("GetStateData()", statedata);

            // String.Replace returns the text unchanged when the marker is absent, in which case
            // the collected script does not reach the page.
            screenHtmltext = screenHtmltext.Replace("/*insert validation code here*/", clientJavascript);


            // hide the next, side bar - (will be managed by js);
            screenHtmltext = screenHtmltext.Replace("btnNextUnderPgNonSTP\"", "btnNextUnderPgNonSTP\"  style=\"display:none\"  ");

            // Form number substitution applies only when ApplicationName is exactly BRIVOLIO;
            // other applications leave the GetFormNumber() text in place.
            if (DRABEVOApp.ApplicationName== "BRIVOLIO")
            {
                // A "FormNumber" entry that was never set, or is null, falls back to an empty
                // form number.
                screenHtmltext = Xamarin.Forms.Application.Current.Properties.ContainsKey("FormNumber") && Xamarin.Forms.Application.Current.Properties["FormNumber"] != null ? screenHtmltext.Replace("GetFormNumber()", Xamarin.Forms.Application.Current.Properties["FormNumber"].ToString()) : screenHtmltext.Replace("GetFormNumber()", "");
            }
            //ehealth only for these agents
            string agentlist = "0116EH|011ipad2|011BB123|011CC123|011MOD19|011MODJJ|011MODLL";
            // Both the list and DRABEVOApp.Agent are lowercased and compared by prefix, so the
            // match ignores case, and an agent code that begins with a listed entry also matches.
            var arrAgentlist = agentlist.ToLower().Split(new char[] { '|' }).ToList();
            if (arrAgentlist.Any(a => DRABEVOApp.Agent.ToLower().StartsWith(a)))
            {
                // Turns the commented-out call in the template into a live statement.
                screenHtmltext= screenHtmltext.Replace("//ShowEhealth()//", "ShowEhealth();");
            }

            // For the three listed Monument categories, the page's beneficiary check flag is
            // switched on by text replacement in the template.
            if (DRABEVOApp.SelectedProducts.Any(p => p.category_id == (int)UpProjectListCatID.MonumentSilverGuard
                                                  || p.category_id == (int)UpProjectListCatID.MonumentGoldGuard
                                                                        || p.category_id == (int)UpProjectListCatID.MonumentGoldGuardPlus))
            {
                screenHtmltext = screenHtmltext.Replace("CheckBeneficiaries = false", "CheckBeneficiaries = true");
            }

            // Returns the fully substituted HTML; the question objects, ScreenQuestions and
            // clientJavascript have been updated along the way.
            return screenHtmltext;
        }

        /// <summary>
        /// Builds the personal info page from explicitly passed products, database and policy
        /// instead of DRABEVOApp. Questions come from screen 1, signature controls are dropped,
        /// calendar types are rewritten per browser, and rows whose name ends in 2 are kept out of
        /// the visibility pass. clientJavascript is local and starts empty; ScreenQuestions
        /// receives the sorted list itself.
        /// </summary>
        public static string GetScreenHtml(string data, ref List<PageQuestions> ScreenQuestions, List<products>  selectedProducts, DRABEVODatabase dbData, PortalOutputPolicy policyXML, bool sessionSpouseSelected, string browserRequest, bool updateData = false, Screen_Navigation NavigationScreen = null)
        {
            List<PageQuestions> AppQues = new List<PageQuestions>();


            List<PageQuestions> AppQuesTemp = new List<PageQuestions>();
            string screensJSON = "";
            string clientJavascript = string.Empty;
            foreach (products p in selectedProducts)
            {
                List<PageQuestions> productQuestions = new List<PageQuestions>();

                // The screen id is fixed at 1 here rather than taken from NavigationScreen.
                productQuestions = dbData.GetApplQuestions(p.category_id, 1).ToList<PageQuestions>();
                // Removed before expansion, so signature rows are neither copied nor serialized
                // into the page.
                productQuestions.RemoveAll(r => r.control_type.Contains("signature"));
                
                // Same dependents expansion as the other overload, except that calendar types were
                // not rewritten first; copies carry the raw control_type and are rewritten one by
                // one in the visibility pass.
                if(productQuestions.Any(q => q.screen_section_condition_display == DEPENDENTS_CONDITION && Validator.ComputeCondition(DEPENDENTS_CONDITION, false, policyXML, p.product_code)))
                {
                    //Assume that the dependencies are listed together
                    var depStart = productQuestions.FindIndex(q=> q.screen_section_condition_display == DEPENDENTS_CONDITION);
                    var depEnd = productQuestions.FindLastIndex(q=> q.screen_section_condition_display == DEPENDENTS_CONDITION);
                    // Copies are inserted after the block, leaving the original indices untouched
                    // across passes.
                    var depInsertPosition = depEnd + 1;
                    var multiple = 1;
                    // i runs from 9 to 2 while multiple runs from 2 to 9, giving sections 1008
                    // down to 1001 and mapping names K2 up to K9 when the original is K1.
                    for( var i = 9; i >= 2; i--)
                    {
                        multiple++;
                        for (var idx = depStart; idx <= depEnd; idx++)
                        {
                            var inserted = productQuestions[idx];
                            // Each copy shifts the id by i and takes its section from i, so the
                            // copy of question 30 made with i = 4 gets id 34 in section 1003.
                            var dep = new PageQuestions{
                                question_order = inserted.question_order,
                                category_id = inserted.category_id,
                                id = inserted.id + i,
                                question_name = inserted.question_name,
                                type = inserted.type,
                                control_type = inserted.control_type,
                                encrypted = inserted.encrypted,
                                section_id = DEPENDENT_SECTION_BASE + i - 1,
                                order = inserted.order,
                                display_name = inserted.display_name,
                                mapping_object = inserted.mapping_object,
                                mapping_field = inserted.mapping_field,
                                screen_id = inserted.screen_id,
                                description = inserted.description,
                                question_value = inserted.question_value,
                                cat_ss_categoryId = inserted.cat_ss_categoryId,
                                screen_section_condition_display = inserted.screen_section_condition_display,
                                mapping_name_type = inserted.mapping_name_type.Replace("1",multiple.ToString()),
                                screen_section_order = inserted.screen_section_order,
                                isVisible = idx == depStart ? false : true,
                                question_text = inserted.question_text,
                                question_condition_required = inserted.question_condition_required
                                };
                            
                            // Condition ids are shifted by i, matching the id shift, so a 30 in
                            // this copy's condition becomes 34 when i = 4.
                            var ids = System.Text.RegularExpressions.Regex.Matches(dep.question_condition_required, REGEXP_INT).GetEnumerator();
                            var foundIds = new List<int>();
                            while(ids.MoveNext()) {
                                var id = int.Parse(ids.Current.ToString());
                                foundIds.Add(id);
                            }
                            foundIds = foundIds.OrderByDescending(a=> a).ToList();
                            foreach(var id in foundIds) {
                                dep.question_condition_required = System.Text.RegularExpressions.Regex.Replace(dep.question_condition_required, @"(?<!\d)" + id + @"(?!\d)", (id + i).ToString());
                            }

                            productQuestions.Insert(depInsertPosition++,dep);
                        }
                    }
                    // Originals become the base dependents set in section 1000, required when
                    // their condition was non-blank.
                    for (var idx = depStart; idx <= depEnd; idx++)
                    {
                        productQuestions[idx].question_is_required = !string.IsNullOrWhiteSpace(productQuestions[idx].question_condition_required);
                        productQuestions[idx].question_condition_required = string.Empty;
                        productQuestions[idx].section_id = DEPENDENT_SECTION_BASE;
                    }
                    // The link row is built before Insert runs, so its screen_section_order comes
                    // from the first original row.
                    productQuestions.Insert(depStart, new PageQuestions
                        {
                            question_order = Int32.MinValue,
                            category_id = -1,
                            id = -1,
                            question_name = "",
                            type = "",
                            control_type = "link",
                            encrypted = false,
                            section_id = 999, // 1000 - 1 - means the fist section
                            order = -1,
                            display_name = "Click to add dependent",
                            mapping_object = "",
                            mapping_field = "",
                            screen_id = Int32.MaxValue,
                            description = "",
                            question_value = @"AddDependent(this)",
                            cat_ss_categoryId = -1,
                            screen_section_condition_display = "",
                            mapping_name_type = "",
                            screen_section_order = productQuestions[depStart].screen_section_order,
                            isVisible = true,
                            question_text = "",
                            question_condition_required = ""
                        });
                }
// Applicant Based Beneficiaries  - 6 of every

                /*
                        Primary Beneficiaries with mutiplier = 6
                */
                if(productQuestions.Any(q=>q.question_condition_display == "PrimaryBeneficiaryTable"))
                {
                    //Assume that the dependencies are listed together
                    var primStart = productQuestions.FindIndex(q=> q.question_condition_display == "PrimaryBeneficiaryTable");
                    // Same primary beneficiary block as the other overload, found by exact
                    // question_condition_display.
                    var primEnd = productQuestions.FindLastIndex(q=> q.question_condition_display == "PrimaryBeneficiaryTable");
                    var primInsertPosition = primEnd + 1;
                    var primMultiple = 1;
// insert 5 extra sets of beneficiary questions - in the order id*10 + 6, id*10 + 5...
                    for( var i = 6; i >= 2; i--)
                    {
                        primMultiple++;
                        // The inner loop reads only originals, because the inserts land after
                        // primEnd.
                        for (var idx = primStart; idx <= primEnd; idx++)
                        {
                            var inserted = productQuestions[idx];
                            if(inserted.question_condition_display != "PrimaryBeneficiaryTable")
                                continue;
                            // question_is_required is not copied here; the required pass sets it
                            // from the copy's shifted condition, with the copy's current value as
                            // the starting value.
                            var prim = new PageQuestions{
                                question_order = inserted.question_order,
                                category_id = inserted.category_id,
                                id = inserted.id*10 + i,// replace primary beneficiary index
                                question_name = inserted.question_name,
                                type = inserted.type,
                                control_type = inserted.control_type,
                                encrypted = inserted.encrypted,
                                section_id = 2000 + i - 1,
                                order = inserted.order,
                                display_name = inserted.display_name,
                                mapping_object = inserted.mapping_object,
                                mapping_field = inserted.mapping_field,
                                screen_id = inserted.screen_id,
                                description = inserted.description,
                                question_value = inserted.question_value,
                                cat_ss_categoryId = inserted.cat_ss_categoryId,
                                screen_section_condition_display = inserted.screen_section_condition_display,
                                mapping_name_type = inserted.mapping_name_type,
                                screen_section_order = inserted.screen_section_order,
                                isVisible = idx == primStart ? false : true,
                                question_text = inserted.question_text,
                                question_condition_required = inserted.question_condition_required,
                                question_condition_display = inserted.question_condition_display + primMultiple.ToString()
                                };
                            
                            var ids = System.Text.RegularExpressions.Regex.Matches(prim.question_condition_required, REGEXP_INT).GetEnumerator();
                            var foundIds = new List<int>();
                            while(ids.MoveNext()) {
                                var id = int.Parse(ids.Current.ToString());
                                foundIds.Add(id);
                            }
                            foundIds = foundIds.OrderByDescending(a=> a).ToList();
                            foreach(var id in foundIds) {
                                // Condition ids are scaled by ten plus i, matching the copy ids:
                                // 45 becomes 456 when i = 6.
                                prim.question_condition_required = System.Text.RegularExpressions.Regex.Replace(prim.question_condition_required, @"(?<!\d)" + id + @"(?!\d)", (id * 10 + i).ToString());
                            }
                            productQuestions.Insert(primInsertPosition++,prim);
                        }
                    }
                    // Originals keep their loaded question_is_required; only the condition and
                    // section change.
                    for (var idx = primStart; idx <= primEnd; idx++)
                    {
                        productQuestions[idx].question_condition_required = string.Empty;
                        productQuestions[idx].section_id = 2000;
                    }
                    // Link row at section 1999, ahead of the primary group after the sort.
                    productQuestions.Insert(primStart, new PageQuestions
                        {
                            question_order = Int32.MinValue,
                            category_id = -1,
                            id = -1,
                            question_name = "",
                            type = "",
                            control_type = "link",
                            encrypted = false,
                            section_id = 1999,
                            order = -1,
                            display_name = "Click to add primary beneficiary",
                            mapping_object = "",
                            mapping_field = "",
                            screen_id = Int32.MaxValue,
                            description = "",
                            question_value = @"AddBeneficiary(this,'Applicant Primary')",
                            cat_ss_categoryId = -1,
                            screen_section_condition_display = "",
                            mapping_name_type = "",
                            screen_section_order = productQuestions[primStart].screen_section_order,
                            isVisible = true,
                            question_text = "",
                            question_condition_required = ""
                        });
                    }
                
                /*
                        Contigent Beneficiaries with mutiplier = 6
                */
                if(productQuestions.Any(q=>q.question_condition_display == "ContingentBeneficiaryTable"))
                {
                    //Assume that the dependencies are listed together
                    var contStart = productQuestions.FindIndex(q=> q.question_condition_display == "ContingentBeneficiaryTable");
                    // The contingent block is found by exact question_condition_display and copied
                    // five times after contEnd.
                    var contEnd = productQuestions.FindLastIndex(q=> q.question_condition_display == "ContingentBeneficiaryTable");
                    var contInsertPosition = contEnd + 1;
                    var age = 1;
                    for( var i = 6; i >= 2; i--)
                    {
                        age++;
                        for(var idx= contStart;idx <= contEnd; idx++)
                        {
                            var inserted = productQuestions[idx];
                            // Names ending with 2 are skipped, so they exist only in the base
                            // contingent set.
                            if(inserted.question_name.EndsWith("2"))
                                continue;
                            if(inserted.question_condition_display != "ContingentBeneficiaryTable")
                                continue;
                            // Ids scale by 100 plus i: 45 yields 4506 down to 4502, in sections
                            // 3005 down to 3001.
                            var cont = new PageQuestions{
                                question_order = inserted.question_order,
                                category_id = inserted.category_id,
                                id = inserted.id * 100 + i, // replace contingent beneficiary index.
                                question_name = inserted.question_name,
                                type = inserted.type,
                                control_type = inserted.control_type,
                                encrypted = inserted.encrypted,
                                section_id = 3000 + i - 1,
                                order = inserted.order,
                                display_name = inserted.display_name,
                                mapping_object = inserted.mapping_object,
                                mapping_field = inserted.mapping_field,
                                screen_id = inserted.screen_id,
                                description = inserted.description,
                                question_value = inserted.question_value,
                                cat_ss_categoryId = inserted.cat_ss_categoryId,
                                screen_section_condition_display = inserted.screen_section_condition_display,
                                mapping_name_type = inserted.mapping_name_type,
                                screen_section_order = inserted.screen_section_order,
                                isVisible = idx == contStart ? false : true,
                                question_text = inserted.question_text,
                                question_condition_required = inserted.question_condition_required,
                                question_condition_display = inserted.question_condition_display + age.ToString()
                                };
                            
                            var ids = System.Text.RegularExpressions.Regex.Matches(cont.question_condition_required, REGEXP_INT).GetEnumerator();
                            var foundIds = new List<int>();
                            while(ids.MoveNext()) {
                                var id = int.Parse(ids.Current.ToString());
                                foundIds.Add(id);
                            }
                            foundIds = foundIds.OrderByDescending(a=> a).ToList();
                            foreach(var id in foundIds) {
                                // Condition ids use the same factor, so a 45 becomes 4506 in the i
                                // = 6 copy.
                                cont.question_condition_required = System.Text.RegularExpressions.Regex.Replace(cont.question_condition_required, @"(?<!\d)" + id + @"(?!\d)", (id * 100 + i).ToString());
                            }
                            productQuestions.Insert(contInsertPosition++,cont);
                        }
                    }
                    // Base contingent set in section 3000, required when the original condition
                    // was non-blank.
                    for (var idx = contStart; idx <= contEnd; idx++)
                    {
                        productQuestions[idx].question_is_required = !string.IsNullOrWhiteSpace(productQuestions[idx].question_condition_required);
                        productQuestions[idx].question_condition_required = string.Empty;
                        productQuestions[idx].section_id = 3000;
                    }
                    // Link row at section 2999, ahead of the contingent group.
                    productQuestions.Insert(contStart, new PageQuestions
                        {
                            question_order = Int32.MinValue,
                            category_id = -1,
                            id = -1,
                            question_name = "",
                            type = "",
                            control_type = "link",
                            encrypted = false,
                            section_id = 2999,
                            order = -1,
                            display_name = "Click to add contingent beneficiary",
                            mapping_object = "",
                            mapping_field = "",
                            screen_id = Int32.MaxValue,
                            description = "",
                            question_value = @"AddBeneficiary(this,'Applicant Contingent')",
                            cat_ss_categoryId = -1,
                            screen_section_condition_display = "",
                            mapping_name_type = "",
                            screen_section_order = productQuestions[contStart].screen_section_order,
                            isVisible = true,
                            question_text = "",
                            question_condition_required = ""
                        });
                }

                /*
                      Spouse/App2 Primary Beneficiaries
                */
                if(policyXML.PolicyControl.Spouse == "True")
                {
                    // Expanded only while PolicyControl.Spouse is exactly True, as in the other
                    // overload.
                    if(productQuestions.Any(q=>q.question_condition_display == "SPPrimaryBeneficiaryTable"))
                    {
                        //Assume that the dependencies are listed together
                        var spprimStart = productQuestions.FindIndex(q=> q.question_condition_display == "SPPrimaryBeneficiaryTable");
                        var spprimEnd = productQuestions.FindLastIndex(q=> q.question_condition_display == "SPPrimaryBeneficiaryTable");
                        var spprimInsertPosition = spprimEnd + 1;
                        var spprimMultiple = 1;
                        // Five passes: sections 4005 down to 4001 with display suffixes 2 up to 6.
                        for( var i = 6; i >= 2; i--)
                        {
                            spprimMultiple++;
                            for (var idx = spprimStart; idx <= spprimEnd; idx++)
                            {
                                var inserted = productQuestions[idx];
                                if(inserted.question_condition_display != "SPPrimaryBeneficiaryTable")
                                    continue;
                                // Ids scale by 1000 plus i: 45 yields 45006 with i = 6.
                                var spprim = new PageQuestions{
                                    question_order = inserted.question_order,
                                    category_id = inserted.category_id,
                                    id = inserted.id*1000 + i,
                                    question_name = inserted.question_name,
                                    type = inserted.type,
                                    control_type = inserted.control_type,
                                    encrypted = inserted.encrypted,
                                    section_id = 4000 + i - 1,
                                    order = inserted.order,
                                    display_name = inserted.display_name,
                                    mapping_object = inserted.mapping_object,
                                    mapping_field = inserted.mapping_field,
                                    screen_id = inserted.screen_id,
                                    description = inserted.description,
                                    question_value = inserted.question_value,
                                    cat_ss_categoryId = inserted.cat_ss_categoryId,
                                    screen_section_condition_display = inserted.screen_section_condition_display,
                                    mapping_name_type = inserted.mapping_name_type,
                                    screen_section_order = inserted.screen_section_order,
                                    isVisible = idx == spprimStart ? false : true,
                                    question_text = inserted.question_text,
                                    question_condition_required = inserted.question_condition_required,
                                    question_condition_display = inserted.question_condition_display + spprimMultiple.ToString()
                                    };
                                
                                var ids = System.Text.RegularExpressions.Regex.Matches(spprim.question_condition_required, REGEXP_INT).GetEnumerator();
                                var foundIds = new List<int>();
                                while(ids.MoveNext()) {
                                    var id = int.Parse(ids.Current.ToString());
                                    foundIds.Add(id);
                                }
                                foundIds = foundIds.OrderByDescending(a=> a).ToList();
                                foreach(var id in foundIds) {
                                    // DEPENDENT_SECTION_BASE is 1000 here, matching the copy id
                                    // factor.
                                    spprim.question_condition_required = System.Text.RegularExpressions.Regex.Replace(spprim.question_condition_required, @"(?<!\d)" + id + @"(?!\d)", (id * DEPENDENT_SECTION_BASE + i).ToString());
                                }
                                productQuestions.Insert(spprimInsertPosition++,spprim);
                            }
                        }
                        // Base spouse primary set in section 4000.
                        for (var idx = spprimStart; idx <= spprimEnd; idx++)
                        {
                            productQuestions[idx].question_is_required = !string.IsNullOrWhiteSpace(productQuestions[idx].question_condition_required);
                            productQuestions[idx].question_condition_required = string.Empty;
                            productQuestions[idx].section_id = 4000;
                        }
                        // Link row at section 3999, ahead of the spouse primary group.
                        productQuestions.Insert(spprimStart, new PageQuestions
                            {
                                question_order = Int32.MinValue,
                                category_id = -1,
                                id = -1,
                                question_name = "",
                                type = "",
                                control_type = "link",
                                encrypted = false,
                                section_id = 3999,
                                order = -1,
                                display_name = "Click to add spouse primary beneficiary",
                                mapping_object = "",
                                mapping_field = "",
                                screen_id = Int32.MaxValue,
                                description = "",
                                question_value = @"AddBeneficiary(this,'Applicant 2/Spouse Primary')",
                                cat_ss_categoryId = -1,
                                screen_section_condition_display = "",
                                mapping_name_type = "",
                                screen_section_order = productQuestions[spprimStart].screen_section_order,
                                isVisible = true,
                                question_text = "",
                                question_condition_required = ""
                            });
                    }
                    
                    /*
                          Spouse/App2 Contigent Beneficiaries
                    */
                    if(productQuestions.Any(q=>q.question_condition_display == "SPContingentBeneficiaryTable"))
                    {
                        //Assume that the dependencies are listed together
                        var spcontStart = productQuestions.FindIndex(q=> q.question_condition_display == "SPContingentBeneficiaryTable");
                        // Spouse contingent block, found by exact SPContingentBeneficiaryTable.
                        var spcontEnd = productQuestions.FindLastIndex(q=> q.question_condition_display == "SPContingentBeneficiaryTable");
                        var spcontInsertPosition = spcontEnd + 1;
                        var spage = 1;
                        for( var i = 6; i >= 2; i--)
                        {
                            spage++;
                            for (var idx = spcontStart; idx <= spcontEnd; idx++)
                            {
                                var inserted = productQuestions[idx];
                                // Names ending with 2 stay only in the base spouse contingent set.
                                if(inserted.question_name.EndsWith("2"))
                                    continue;
                                if(inserted.question_condition_display != "SPContingentBeneficiaryTable")
                                    continue;
                                // Ids scale by 10000 plus i: 45 yields 450006 with i = 6, in
                                // section 5005.
                                var spcont = new PageQuestions{
                                    question_order = inserted.question_order,
                                    category_id = inserted.category_id,
                                    id = inserted.id*10000 + i,
                                    question_name = inserted.question_name,
                                    type = inserted.type,
                                    control_type = inserted.control_type,
                                    encrypted = inserted.encrypted,
                                    section_id = 5000 + i - 1,
                                    order = inserted.order,
                                    display_name = inserted.display_name,
                                    mapping_object = inserted.mapping_object,
                                    mapping_field = inserted.mapping_field,
                                    screen_id = inserted.screen_id,
                                    description = inserted.description,
                                    question_value = inserted.question_value,
                                    cat_ss_categoryId = inserted.cat_ss_categoryId,
                                    screen_section_condition_display = inserted.screen_section_condition_display,
                                    mapping_name_type = inserted.mapping_name_type,
                                    screen_section_order = inserted.screen_section_order,
                                    isVisible = idx == spcontStart ? false : true,
                                    question_text = inserted.question_text,
                                    question_condition_required = inserted.question_condition_required,
                                    question_condition_display = inserted.question_condition_display + spage.ToString()
                                    };
                                
                                var ids = System.Text.RegularExpressions.Regex.Matches(spcont.question_condition_required, REGEXP_INT).GetEnumerator();
                                var foundIds = new List<int>();
                                while(ids.MoveNext()) {
                                    var id = int.Parse(ids.Current.ToString());
                                    foundIds.Add(id);
                                }
                                foundIds = foundIds.OrderByDescending(a=> a).ToList();
                                foreach(var id in foundIds) {
                                    // Condition ids use the same 10000 factor, keeping references
                                    // inside the copy set.
                                    spcont.question_condition_required = System.Text.RegularExpressions.Regex.Replace(spcont.question_condition_required, @"(?<!\d)" + id + @"(?!\d)", (id * 10000 + i).ToString());
                                }
                                productQuestions.Insert(spcontInsertPosition++,spcont);
                            }
                        }
                        // Base spouse contingent set in section 5000.
                        for (var idx = spcontStart; idx <= spcontEnd; idx++)
                        {
                            productQuestions[idx].question_is_required = !string.IsNullOrWhiteSpace(productQuestions[idx].question_condition_required);
                            productQuestions[idx].question_condition_required = string.Empty;
                            productQuestions[idx].section_id = 5000;
                        }
                        // Link row at section 4999, ahead of the spouse contingent group.
                        productQuestions.Insert(spcontStart, new PageQuestions
                            {
                                question_order = Int32.MinValue,
                                category_id = -1,
                                id = -1,
                                question_name = "",
                                type = "",
                                control_type = "link",
                                encrypted = false,
                                section_id = 4999,
                                order = -1,
                                display_name = "Click to add contingent beneficiary",
                                mapping_object = "",
                                mapping_field = "",
                                screen_id = Int32.MaxValue,
                                description = "",
                                question_value = @"AddBeneficiary(this,'Applicant 2/Spouse Contingent')",
                                cat_ss_categoryId = -1,
                                screen_section_condition_display = "",
                                mapping_name_type = "",
                                screen_section_order = productQuestions[spcontStart].screen_section_order,
                                isVisible = true,
                                question_text = "",
                                question_condition_required = ""
                            });
                    }
                }

                // The first non-empty list is taken as is; later lists merge through Union under
                // PageQuestionsComparer, keeping the first-seen of any questions the comparer
                // finds equal.
                if(AppQues.Count > 0)
                {
                    AppQues = AppQues.Union(productQuestions,new PageQuestionsComparer()).ToList();
                }
                else
                {
                    AppQues = productQuestions;

                }
            }

            // Places link rows, base sets and copies in section order within each
            // screen_section_order.
            AppQues = AppQues.OrderBy(o => o.screen_section_order).ThenBy(o => o.section_id).ThenBy(o => o.question_order).ToList();

            // NavigationScreen is null when the caller omits it and is passed on as is; the checks
            // below read xml_response on the same question objects.
            PolicyXMLHelper.PopulateResponse(AppQues.ToList<IQuestions>(), NavigationScreen, policyXML);

            // Only rows passing the name filter below get visibility, required state, calendar
            // rewriting and client script.
            foreach (var appQuesObj in AppQues)
            {
                //Initialize projectID here

                int projectID = appQuesObj.category_id ?? -1;
                
                // IsSpouseEnabled walks the whole question list and is called here once for every
                // question.
                IsSpouseEnabled(AppQues, policyXML, sessionSpouseSelected);

                // Names exempt from the trailing 2 filter below.
                string[] array = { "Address2", "PhoneNumber2" };

                // A row whose name ends in 2, other than Address2 and PhoneNumber2, skips the
                // whole pass and keeps the visibility and required state it had after loading and
                // expansion, with its calendar type not rewritten.
                if (!appQuesObj.question_name.EndsWith("2") || array.Contains(appQuesObj.question_name))
                {

                    // for spouse primary beneficiaries - display the spouse primary benificiaries - in case user updates to spouse = true after submitting a policy
                    if(policyXML.PolicyControl.Spouse == "True" && appQuesObj.question_condition_display != null && appQuesObj.question_condition_display.StartsWith("SPPrimaryBeneficiaryTable"))
                    {
                        // The base spouse primary set is shown and required while the spouse flag
                        // is on.
                        if(appQuesObj.question_condition_display == "SPPrimaryBeneficiaryTable")
                        {
                            appQuesObj.isVisible = true;
                            appQuesObj.question_is_required = true;
                        }
                        else
                        {
                            // Copies show only when a row with the same mapping name in the same
                            // section holds a saved response.
                            appQuesObj.isVisible = AppQues.Any(q=> q.mapping_name_type == appQuesObj.mapping_name_type && q.section_id == appQuesObj.section_id && !string.IsNullOrWhiteSpace(q.xml_response));
                        }
                    }
                    else if(policyXML.PolicyControl.Spouse == "True" && appQuesObj.question_condition_display != null && appQuesObj.question_condition_display.StartsWith("SPContingentBeneficiaryTable"))
                    {
                        // The base spouse contingent set is shown while the spouse flag is on,
                        // without forcing required.
                        if(appQuesObj.question_condition_display == "SPContingentBeneficiaryTable")
                            appQuesObj.isVisible = true;
                        else
                        {
                            // Spouse contingent copies use the same per-section response rule.
                            appQuesObj.isVisible = AppQues.Any(q=> q.mapping_name_type == appQuesObj.mapping_name_type && q.section_id == appQuesObj.section_id && !string.IsNullOrWhiteSpace(q.xml_response));
                        }
                    }
                    else if(appQuesObj.question_condition_display != null && appQuesObj.question_condition_display.StartsWith("PrimaryBeneficiaryTable"))
                    {
                        // Base primary rows are shown; numbered copies depend on saved responses.
                        if (appQuesObj.question_condition_display == "PrimaryBeneficiaryTable")
                            appQuesObj.isVisible = true;
                        else
                        {
                            // A copy in section 2003, for instance, shows once a row with its
                            // mapping name in 2003 has a response.
                            appQuesObj.isVisible = AppQues.Any(q => q.mapping_name_type == appQuesObj.mapping_name_type && q.section_id == appQuesObj.section_id && !string.IsNullOrWhiteSpace(q.xml_response));
                        }
                    }
                    else if(appQuesObj.question_condition_display != null && appQuesObj.question_condition_display.StartsWith("ContingentBeneficiaryTable"))
                    {
                        // Base contingent rows are shown; numbered copies depend on saved
                        // responses.
                        if(appQuesObj.question_condition_display == "ContingentBeneficiaryTable")
                            appQuesObj.isVisible = true;
                        else
                        {
                            // Same per-section response rule for contingent copies.
                            appQuesObj.isVisible = AppQues.Any(q=> q.mapping_name_type == appQuesObj.mapping_name_type && q.section_id == appQuesObj.section_id && !string.IsNullOrWhiteSpace(q.xml_response));
                        }
                    }
                    else if(Regex.IsMatch(appQuesObj.mapping_name_type, DEPENDENT_SECTION_MAPPING_NAME_REGEXP) && appQuesObj.mapping_name_type != "K1")
                    {
                        // K2 to K9 rows show once any row with the same mapping name has a saved
                        // response, without comparing sections.
                        appQuesObj.isVisible = AppQues.Any(q=> q.mapping_name_type == appQuesObj.mapping_name_type && !string.IsNullOrWhiteSpace(q.xml_response));
                    }
                    else // other fields
                    {
                        // The general branch starts from the section condition.
                        appQuesObj.isVisible = Validator.ComputeCondition(appQuesObj.screen_section_condition_display, true, policyXML, projectID);
                        // For the credit card payment section, a false section condition can still
                        // be overridden by dbData.ShowCC for the servicing agent.
                        if (appQuesObj.screen_section_condition_display == "PaymentInfo/PaymentForm==CRD")
                        {
                            if (!appQuesObj.isVisible)
                            {
                                // Consulted only when the section condition evaluated false for
                                // this exact condition text.
                                appQuesObj.isVisible = dbData.ShowCC(policyXML, policyXML.PolicyControl.ServicingAgent);
                            }
                        }
                        // The question condition must also hold, whatever the section result was.
                        appQuesObj.isVisible &= Validator.ComputeCondition(appQuesObj.question_condition_display, true, policyXML, projectID);
                    }



                    // Check for conditional required
                    // question_condition_required will be in the format {ConditionToExtractBool}#{CommaSeperatedListOfMapingNames}
                    // if the required case is satisfied, we need to disable all -- need to disable next  button as soon as page loads -- need to do it client side
                    appQuesObj.question_condition_required = string.IsNullOrEmpty(appQuesObj.question_condition_required) ? string.Empty : appQuesObj.question_condition_required;
                    // Only the part before the first # is evaluated, with the current
                    // question_is_required as the second argument.
                    appQuesObj.question_is_required = Validator.ComputeCondition(appQuesObj.question_condition_required.Split('#')[0], appQuesObj.question_is_required, policyXML, projectID);

                    // tranform calendar conditions
           if (appQuesObj.control_type.StartsWith("calendar") && appQuesObj.control_type.Contains("("))
                    {
                        // Runs after the required pass and only for rows passing the name filter;
                        // each copy is rewritten on its own, since it was cloned before any
                        // rewrite. For internetexplorer and firefox the last argument is true, for
                        // every other browser string it is false.
                        if (browserRequest == "internetexplorer" || browserRequest == "firefox")
                        {
                            appQuesObj.control_type = Validator.GetClientSideTransformationForDate(appQuesObj.control_type, policyXML.PolicyControl.IssuedDate, true);
                        }
                        else
                        {
                            appQuesObj.control_type = Validator.GetClientSideTransformationForDate(appQuesObj.control_type, policyXML.PolicyControl.IssuedDate, false);
                        }
                    }

                    // handle client side validation on required fields
                    // need client side events added as the page is rendered
                    if(appQuesObj.question_condition_required.IndexOf('#') != -1 && appQuesObj.isVisible)
                    {
                        // Emitted only for visible rows whose condition has text after #; the key
                        // is built as name, optional $value for select controls, then $id.
                        clientJavascript += Validator.GetClientSideScriptForRequiredValidation(appQuesObj.question_condition_required, appQuesObj.question_name + (appQuesObj.control_type == "select" ? "$" + appQuesObj.question_value : string.Empty) + "$" + appQuesObj.id.ToString(), false) ;
                    }
                }

            }



            // Serialized with default string escaping.
            screensJSON= JsonConvert.SerializeObject(AppQues, Formatting.None);
            // ScreenQuestions receives the same list object that was serialized.
            ScreenQuestions = AppQues;
            string statedata = JsonConvert.SerializeObject(dbData.GetStates().ToArray(), Formatting.None);

            // The template is fixed here instead of coming from a screen record.
            string templateName = "personalInfo";
            Config objConfig = new Config();
            string screenHtmltext = objConfig.GetHtml(templateName);
            // The placeholder texts are replaced with the questions JSON and the state list JSON.
            screenHtmltext = screenHtmltext.Replace("GetAppPageData()", screensJSON).Replace("GetStateData()", statedata);

            // If the template lacks the marker, the collected script is left out, since Replace
            // finds nothing.
            screenHtmltext = screenHtmltext.Replace("/*insert validation code here*/", clientJavascript);

            // Any life line of business product, marked by lob L, also turns on the beneficiary
            // check, besides the three Monument categories.
            if (selectedProducts.Any(p => p.lob == "L" 
                                                  || p.category_id == (int)UpProjectListCatID.MonumentSilverGuard
                                                  || p.category_id == (int)UpProjectListCatID.MonumentGoldGuard
                                                                        || p.category_id == (int)UpProjectListCatID.MonumentGoldGuardPlus))
            {
                screenHtmltext = screenHtmltext.Replace("CheckBeneficiaries = false", "CheckBeneficiaries = true");
            }

            // Returns the substituted HTML; ScreenQuestions and the question objects carry the
            // computed state.
            return screenHtmltext;


        }


        /// <summary>
        /// Returns true at the first question in the spouse-conditioned section that has a
        /// response, provided the policy has at least one spouse benefit entry, and false
        /// otherwise, including for an empty list.
        /// </summary>
        private static bool IsSpouseEnabled(List<PageQuestions> AppQues, PortalOutputPolicy policyXML, bool sessionSpouseSelected)
        {
            foreach (var appQuesObj in AppQues)
            {
                // A policy without CurrentPolicy or spouse benefit info skips every iteration, so
                // the result is false.
                if(policyXML.CurrentPolicy != null && policyXML.CurrentPolicy.BenefitInfoForSpouse != null)
                {
                    var spouseBenefitNodes = policyXML.CurrentPolicy.BenefitInfoForSpouse;
                    // xml_response is compared only with the empty string, so a null response also
                    // passes; the section condition must be exactly PolicyControl/Spouse==True.
                    if(spouseBenefitNodes != null && spouseBenefitNodes.Count() > 0
                        && appQuesObj.screen_section_condition_display == "PolicyControl/Spouse==True" && appQuesObj.xml_response != "")
                    {
                        sessionSpouseSelected = true;
                        return true;
                    }
                }

            }
            // Reached when the list is empty or no question qualifies.
            return false;
        }
    }
}
