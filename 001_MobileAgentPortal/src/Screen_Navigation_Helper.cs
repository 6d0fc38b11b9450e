/*
 * Builds the ordered list of screens for a set of selected products and answers where the user
 * goes next in that list. GetScreensToComplete expands each template screen from the database,
 * once per product when it repeats. It numbers the screens it keeps with consecutive screenOrder
 * values and drops screens for which ScreenHasQuestion finds no data. The static navigation
 * methods then walk that list by screenOrder. GetNextScreen starts at the first entry when there
 * is no current screen, and IsLastScreen holds when nothing follows. The position checks compare
 * html_file against entries counted from the list's end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileAgentPortal
{
    [Serializable]
    public class Screen_Navigation_Helper
    {
        public List<Screen_Navigation> GetScreensToComplete(List<products> selectedProduct, DRABEVODatabase drabevo_db, string state)
        {
            // Order counts only kept screens, so screenOrder and the numeric suffix of
            // ScreenName_Order run from 0 with no gaps. Example: a non-repeating A and a repeating
            // B with products P1 and P2, where B for P2 has no data, give A order 0 and B for P1
            // order 1, and Order ends at 2.
            int Order = 0;
            List<Screen_Navigation> l_sn = new List<Screen_Navigation>();
            foreach (Screen_Navigation sn in drabevo_db.GetScreenNavigation(selectedProduct))
            {
                // Repeating screens become one copy per selected product, each carrying that
                // product's code, id, category and marketing name.
                if (sn.repeat_for_products == true)
                {
                    foreach (products p in selectedProduct)
                    {
                        Screen_Navigation sn2 = new Screen_Navigation();
                        sn2 = sn2.Copy(sn);
                        sn2.prod_code = p.product_code;
                        sn2.screenOrder = Order;
                        sn2.category_order = GetCategoryOrder(p);
                        sn2.state = state;
                        sn2.category_id = p.category_id;
                        sn2.product_id = p.id;
                        sn2.marketing_name = p.marketing_name;
                        // Example: page quotePage with product code X1 gives
                        // Screen_Selected_Product quotePage_X1, and at Order 3 it gives
                        // ScreenName_Order quotePage_3.
                        sn2.Screen_Selected_Product = sn.html_file + "_" + p.product_code;
                        sn2.ScreenName_Order = sn.html_file + "_" + Convert.ToString(Order);
                        sn2.screenOrder = Order;
                        sn2.category_order = GetCategoryOrder(p);
                        sn2.state = state;
                        sn2.repeat_for_products = sn.repeat_for_products;
                        sn2.category_id = p.category_id;
                        sn2.product_id = p.id;
                        // product_id and state must be set before this check, because
                        // ScreenHasQuestion looks up page data by them.
                        if (ScreenHasQuestion(sn2, drabevo_db) == true)
                        {
                            Order++;
                            l_sn.Add(sn2);
                        }
                    }
                }
                else
                {
                    // Non-repeating screens appear once and take the category of the first
                    // selected product, so selectedProduct must not be empty (ElementAt(0) throws
                    // otherwise). Their product_id stays 0.
                    Screen_Navigation sn2 = new Screen_Navigation();
                    sn2 = sn2.Copy(sn);
                    sn2.id = sn.id;
                    sn2.Status = sn.Status;
                    sn2.description = sn.description;
                    sn2.ScreenName_Order = sn.html_file + "_" + Convert.ToString(Order);
                    sn2.html_file = sn.html_file;
                    sn2.screenOrder = Order;
                    sn2.repeat_for_products = sn.repeat_for_products;
                    sn2.state = state;
                    sn2.category_id = selectedProduct.ElementAt(0).category_id;
                    if (ScreenHasQuestion(sn2, drabevo_db) == true)
                    {
                        l_sn.Add(sn2);
                        Order++;
                    }
                }
            }
            return l_sn;
        }

        /// <summary>
        /// The category order is simply the product's category_id.
        /// </summary>
        private static int GetCategoryOrder(products prod)
        {
            return prod.category_id;
        }

        /// <summary>
        /// Picks the screen with the smallest screenOrder greater than the given one, whatever its
        /// list position, or null when none is greater. Example: orders 0, 1 and 2 with current 1
        /// give the screen at 2.
        /// </summary>
        public static Screen_Navigation GetScreenAfterCurrentScreen(int screenOrder, List<Screen_Navigation> screensNavigation)
        {
            var screens = screensNavigation.Where(s => s.screenOrder > screenOrder).ToList().OrderBy(s => s.screenOrder).ToList();

            if (screens.Count > 0)
                return screens.First();

            else
                return null;
        }

        /// <summary>
        /// Takes the list's first element, not the lowest screenOrder, and First throws on an empty
        /// list.
        /// </summary>
        public static Screen_Navigation GetFirstScreen(List<Screen_Navigation> screensNavigation)
        {
            return screensNavigation.First();    
        }

        /// <summary>
        /// With no current screen, returns the first list entry. Otherwise returns the next higher
        /// screenOrder, or null after the last.
        /// </summary>
        public static Screen_Navigation GetNextScreen(Screen_Navigation currentScreen, List<Screen_Navigation> screensNavigation)
        {
            if (currentScreen == null)
                return GetFirstScreen(screensNavigation);
            else
                return GetScreenAfterCurrentScreen(currentScreen.screenOrder, screensNavigation);
        }

        /// <summary>
        /// Matches by html_file rather than by order, so any screen sharing a page name with the
        /// entry at Count-2 also matches. Needs at least two entries.
        /// </summary>
        public static bool IsSecondToLastScreen(Screen_Navigation currentScreen, List<Screen_Navigation> screensNavigation)
        {
            if (currentScreen != null)
            {
                if (screensNavigation.Count() > 1)
                {
                    if (currentScreen.html_file == screensNavigation[screensNavigation.Count() - 2].html_file)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares html_file with the entry at index Count-5, so it needs more than four entries.
        /// With 6 screens it checks index 1.
        /// </summary>
        public static bool IsBeforeToLastScreen(Screen_Navigation currentScreen, List<Screen_Navigation> screensNavigation)
        {
            if (currentScreen != null)
            {
                if (screensNavigation.Count() > 4)
                {
                    if (currentScreen.html_file == screensNavigation[screensNavigation.Count() - 5].html_file)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when a current screen exists and no screen has a higher screenOrder. A null
        /// current screen gives false.
        /// </summary>
        public static bool IsLastScreen(Screen_Navigation currentScreen, List<Screen_Navigation> screensNavigation)
        {
            if(currentScreen != null)
            {
                if(GetNextScreen(currentScreen, screensNavigation) == null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false only for the listed page types whose lookup yields no rows. Any other
        /// html_file, including empty, counts as having questions.
        /// </summary>
        public static bool ScreenHasQuestion(Screen_Navigation sn, DRABEVODatabase drabevo_db)
        {
            switch (sn.html_file)
            {
                case "authorizationPage":
                    {
                        // product_id is cast to int here. The OOC and disclosure lookups use
                        // Convert.ToInt16, which throws OverflowException above 32767.
                        int count = drabevo_db.GetAuth((int)sn.product_id, sn.state).ToList().Count;
                        if (count == 0)
                            return false;
                    }
                    break;
                case "replacementPage":
                    {
                        int count = drabevo_db.GetReplacementFormData((int)sn.product_id, sn.state).ToList().Count;
                        if (count == 0)
                            return false;
                    }
                    break;
                case "OOCPage":
                    {
                        int count = drabevo_db.GetOOCData(Convert.ToInt16(sn.product_id), sn.state).ToList().Count;
                        if (count == 0)
                            return false;
                    }
                    break;
                case "deliveryConsentPage":
                    {
                        // The consent pages look up questions by category_id and screen id
                        // instead. The Select also sets isVisible on each question it counts.
                        int count = drabevo_db.GetApplQuestions(sn.category_id, sn.id).Select(q =>
                            {
                                q.isVisible = true;
                                return q;
                            }).ToList().Count;
                        if (count == 0)
                            return false;
                    }
                    break;
                case "electronicConsentPage":
                    {
                        int count = drabevo_db.GetApplQuestions(sn.category_id, sn.id).ToList().Count;
                        if (count == 0)
                            return false;
                    }
                    break;
                case "disclosurePage":
                    {
                        int count = drabevo_db.GetDiscData(Convert.ToInt16(sn.product_id), sn.state).ToList().Count;
                        if (count == 0)
                            return false;
                    }
                    break;
            }
            return true;
        }
    }
}
