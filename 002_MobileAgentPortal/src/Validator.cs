/*
 * Evaluates text conditions against a PortalOutputPolicy object graph and builds JavaScript
 * snippets for required-field and date checks. A public ComputeCondition picks a policy index by
 * product code or category ID. The private five-argument overload then strips '' pairs, collapses
 * parenthesised groups to True or False, and hands the rest to EvaluateCondition. That method
 * splits on && and ||, resolves each left-hand property path by reflection, and compares it with
 * the right-hand literal in GetOperationResult. The chosen index travels down every call so that
 * CurrentPolicy resolves to that policy.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;


namespace MobileAgentPortal
{
    public class Validator
    {
        /// <summary>
        /// GetOperation returns NULL for any unrecognised operator text, and NULL makes the
        /// comparison false.
        /// </summary>
        public enum Operator { EQUALS, NOT_EQUALS, GREATER_THAN, LESS_THAN, GREATER_THAN_EQUAL_TO, LESS_THAN_EQUAL_TO, NULL }
        /// <summary>
        /// Static and shared by all callers; GetPolicyIndex adds one for each policy it checks
        /// while the category ID is negative.
        /// </summary>
        private static int debugCount = 0;
        /// <summary>
        /// policyxml must be a PortalOutputPolicy, because the as-cast yields null for anything
        /// else and reading Policies then throws. The usedDefault flag is discarded, so a blank
        /// condition simply returns defaultTo.
        /// </summary>
        public static bool ComputeCondition(string condition, bool defaultTo, object policyxml, string productCode)
        {
            PortalOutputPolicy policyInfo = policyxml as PortalOutputPolicy;
            int policyIndex = GetPolicyIndex(productCode, policyInfo.Policies);
            bool usedDefault;
            return ComputeCondition(condition, defaultTo, policyxml, policyIndex, out usedDefault);
        }
        /// <summary>
        /// Follows the same flow as the product-code overload, but matches on CategoryID.
        /// </summary>
        public static bool ComputeCondition(string condition, bool defaultTo, object policyxml, int categoryID)
        {
            PortalOutputPolicy policyInfo = policyxml as PortalOutputPolicy;
            int policyIndex = GetPolicyIndex(categoryID, policyInfo.Policies);
            bool usedDefault;
            return ComputeCondition(condition, defaultTo, policyxml, policyIndex, out usedDefault);
        }


        /// <summary>
        /// Tries the condition against each policy index in turn and stops at the first true
        /// result. Only value is returned, so a null Policies array gives false. When defaultTo is
        /// true, a blank condition also gives false, because default results never set value.
        /// </summary>
        private static bool ComputeCondition(string condition, bool defaultTo, object policyxml)
        {
            PortalOutputPolicy policyInfo = policyxml as PortalOutputPolicy;
            bool value = false;
            bool result = defaultTo;
            if (policyInfo.Policies != null)
            {
                for (int i = 0; i < policyInfo.Policies.Length && !value; i++)
                {
                    bool usedDefault = false;
                    result = ComputeCondition(condition, defaultTo, policyxml, i, out usedDefault);
                    if (defaultTo)
                    {
                        if (!usedDefault)
                        {
                            value = result;
                        }
                    }
                    else
                    {
                        value = result;
                    }
                }
            }
            return value;
        }

        private static int GetPolicyIndex(string productCode, PortalOutputPoliciesPolicy[] policyInfo)
        {
            // 0 doubles as the not-found result, so an unmatched code falls back to the first
            // policy. The loop runs only while retVal is 0: a match at index 0 keeps it running,
            // so for policies [X, Y, X] a search for X returns 2.
            int retVal = 0;
            if (policyInfo != null)
            {
                for (int i = 0; i < policyInfo.Length && retVal == 0; i++)
                {
                    // Both sides are trimmed, and a null product code compares as empty, so it
                    // matches a policy whose ProductCode is null or blank.
                    String policyCompareProductCode = productCode == null ? String.Empty : productCode.Trim();
                    String infoProductCode = policyInfo[i].ProductCode == null ? String.Empty : policyInfo[i].ProductCode.Trim();

                    if (policyCompareProductCode == infoProductCode)
                    {
                        retVal = i;
                    }
                }
            }
            return retVal;
        }

        private static int GetPolicyIndex(int categoryId, PortalOutputPoliciesPolicy[] policyInfo)
        {
            int retVal = 0;
            if (policyInfo != null)
            {
                for (int i = 0; i < policyInfo.Length && retVal == 0; i++)
                {
                    // A negative ID becomes empty and matches a policy whose CategoryID is null or
                    // blank. With three policies and ID -1, debugCount grows by up to three.
                    String policyCompareCategoryId = categoryId >= 0 ? categoryId.ToString() : String.Empty;
                    if (policyCompareCategoryId == string.Empty)
                    {
                        debugCount++;
                    }
                    String infoCategoryId = policyInfo[i].CategoryID == null ? String.Empty : policyInfo[i].CategoryID.Trim();
                    if (policyCompareCategoryId == infoCategoryId)
                    {
                        retVal = i;
                    }
                }
            }
            return retVal;
        }

        private static bool ComputeCondition(string condition, bool defaultTo, object policyxml, int policyIndex, out bool usedDefault)
        {
            usedDefault = false;
            if (condition != null)
            {
                // Removing every '' pair turns an empty-literal test such as A.B=='' into A.B==,
                // which later splits into the path A.B and an empty right-hand side.
                condition = condition.Replace("''", "");
            }            
            bool retVal;
            // A null, empty or whitespace condition is not evaluated; defaultTo is returned and
            // usedDefault reports that.
            if (!string.IsNullOrWhiteSpace(condition))
            {
                condition = PreProcessParenthesis(condition, policyxml, policyIndex);
                retVal = EvaluateCondition(condition, policyxml, policyIndex);
            }
            else
            {
                retVal = defaultTo;
                usedDefault = true;
            }

            return retVal;
        }

        /// <summary>
        /// The lazy regex pairs each "(" with the nearest ")". In "((a)||b)" the first match is
        /// "((a)", so nesting is not handled. Groups evaluate against the policy index the
        /// caller chose.
        /// </summary>
        private static string PreProcessParenthesis(string condition, object policyxml, int policyIndex)
        {
            if (condition.IndexOf('(') == -1) return condition;
            MatchCollection mc = new Regex("\\(.*?\\)").Matches(condition);
            string result = condition;
            for (int mnIndex = 0; mnIndex < mc.Count; ++mnIndex)
            {
                string item = mc[mnIndex].Value;
                // Each group's text is evaluated with its parentheses removed, and every
                // occurrence of that same group text becomes the literal True or False.
                string replaceItem = EvaluateCondition(item.Replace("(", "").Replace(")", ""),policyxml, policyIndex) ? "True" : "False";
                result = result.Replace(item, replaceItem);
            }
            // Negation works only directly before a group. If A equals 1, !(A==1) becomes !True
            // and then False, which EvaluateCondition reads as a bare literal.
            return result.Replace("!True", "False").Replace("!False", "True");
        }

        private static bool EvaluateCondition(string condition, object policyxml, int policiesCount)
        {
            bool result = false;
            string opCondition = "&&|\\|\\|";
            if (!String.IsNullOrEmpty(condition))
            {
                String[] conditions = Regex.Split(condition, opCondition);
                // mt steps through the && and || matches in order, once for each term after the
                // first, so each term is joined by the operator that precedes it.
                Match mt = Regex.Match(condition, opCondition);

                // Terms are combined strictly left to right with no precedence. For a||b&&c with a
                // true and b and c false, result becomes true, stays true after |= false, then
                // becomes false after &= false.
                for (int i = 0; i < conditions.Length; i++)
                {
                    String exp = conditions[i]; // eg.Policies[1].DistributionChannel=='AG'
                    // "/" is also a separator, so a path such as "A/B==1" walks A and then B.
                    // Quotes around the right-hand side are removed: 'AG' is compared as AG.
                    string[] lhsRhs = Regex.Split(exp.Trim(), @"/|==|!=|>=|>|<=|<"); // e.g. lhsRhs[0] = Policies[2].DistributionChannel; lhsRhs[1] = 'AG'
                    // Longer operators come first so that >= is not split as >. A term with a path
                    // but no operator, such as A/B, leaves op empty, which maps to NULL and makes
                    // the term false.
                    String op = Regex.Match(exp, @"==|!=|<=|>=|<|>").Value;

                    string rhs = lhsRhs[lhsRhs.Length - 1].Trim().Trim('\'');                   
                    object fixedRes = policyxml;  
                    bool operationResult = false;

                    // A term with no separator is compared as text with True and is not looked up.
                    // Only the True literals left by PreProcessParenthesis pass, so a bare path
                    // like Policies[0].Flag evaluates false.
                    if (lhsRhs.Length == 1)
                    {
                        fixedRes = lhsRhs[0];
                        rhs = "True";
                        op = "==";
                    }
                    else
                    {
                        // Each piece except the last is one step of the property path, resolved
                        // starting from policyxml; the walk stops at the first null.
                        for (int exptokIndex = 0; exptokIndex < lhsRhs.Length - 1 && fixedRes != null; exptokIndex++)
                        {
                            fixedRes = GetPropertyValue(fixedRes, lhsRhs[exptokIndex], policiesCount, policyxml);
                        }
                    }


                    if (fixedRes != null)
                    {
                        var res = fixedRes;
                        var operation = GetOperation(op);
                        // The value is compared through ToString, so a bool property reads as True
                        // or False and must be tested against 'True' or 'False'.
                        operationResult = Operator.NULL != operation ? GetOperationResult(res.ToString(), rhs, operation) : false;                        
                    }

                    if (i >= 1)
                    {
                        Group opGrp = mt.Success ? mt.Groups[0] : null;
                        if (opGrp != null)
                        {
                            String operatorString = opGrp.Captures[0].Value == null ? null : opGrp.Captures[0].Value.Trim();
                            if (operatorString == "&&")
                            {
                                result &= operationResult;
                            }
                            else if (operatorString == "||")
                            {
                                result |= operationResult;
                            }
                            mt = mt.NextMatch();
                        }
                    }
                    else
                    {
                        result = operationResult;
                    }
                    
                }
            }
            return result;
        }
        /// <summary>
        /// Resolves one name with an optional [n] index on container; policiesCount is not used. An
        /// unparsable index becomes 0 because TryParse writes 0 on failure. An array property
        /// without brackets gives null, and an index past the end throws.
        /// </summary>
        public static object GetPropertyValue(object container, string propertyName, int policiesCount)
        {
            int arrayIndex = -1;
            if (propertyName.Contains("[") && propertyName.Contains("]"))
            {
                int startPos = propertyName.IndexOf('[');
                int endPos = propertyName.IndexOf(']');
                int.TryParse(propertyName.Substring(startPos + 1, endPos - startPos - 1), out arrayIndex);
                propertyName = propertyName.Remove(startPos);
            }

            // Get the PropertyInfo object from the container Type.
            PropertyInfo info = container.GetType().GetRuntimeProperty(propertyName);

            if (info != null)
            {
                if (info.PropertyType.IsArray)
                {
                    object[] arr = (object[])info.GetValue(container);

                    return arrayIndex >= 0 ? arr[arrayIndex] : null;
                }
                else
                {
                    return info.GetValue(container);
                }

            }

            // Else return null
            return null;

        }

        /// <summary>
        /// Dotted names split at the first dot and resolve head first. For example,
        /// CurrentPolicy.ProductCode finds CurrentPolicy on container and then ProductCode on that
        /// result; a null head returns null.
        /// </summary>
        public static object GetPropertyValue(object container, string propertyName, int policiesCount, object policyxml)
        {

            int dotPos = propertyName.IndexOf('.');
            if (dotPos > 0)
            {
                object head = GetPropertyValue(container, propertyName.Substring(0, dotPos), policiesCount, policyxml);
                return head == null ? null : GetPropertyValue(head, propertyName.Substring(dotPos + 1), policiesCount, policyxml);
            }

            // policyxml is cast directly, so it must be a PortalOutputPolicy. Only for these four
            // PolicySource values is CurrentPolicy rewritten to the caller's index, so index 2
            // gives Policies[2]. Otherwise CurrentPolicy is looked up as an ordinary property
            // name.
            if ((((PortalOutputPolicy)policyxml).PolicySource == "web") || (((PortalOutputPolicy)policyxml).PolicySource == "DTCEAPP") || (((PortalOutputPolicy)policyxml).PolicySource == "ATCEAPP") || (((PortalOutputPolicy)policyxml).PolicySource == "QTCEAPP"))
            {
                if (propertyName == "CurrentPolicy")
                {
                    propertyName = "Policies[" + policiesCount + "]";
                }
            }


            int arrayIndex = -1;
            if (propertyName.Contains("[") && propertyName.Contains("]"))
            {
                int startPos = propertyName.IndexOf('[');
                int endPos = propertyName.IndexOf(']');
                int.TryParse(propertyName.Substring(startPos + 1, endPos - startPos - 1), out arrayIndex);
                propertyName = propertyName.Remove(startPos);
            }

            // Get the PropertyInfo object from the container Type.
            PropertyInfo info = container.GetType().GetRuntimeProperty(propertyName);

            if (info != null)
            {
                if (info.PropertyType.IsArray)
                {
                    // The cast to object[] requires the property to hold an array of
                    // reference-type elements.
                    object[] arr = (object[])info.GetValue(container);

                    return arrayIndex >= 0 ? arr[arrayIndex] : null;
                }
                else
                {
                    return info.GetValue(container);
                }

            }

            // Else return null
            return null;

        }

        public static Operator GetOperation(string operatorChar)
        {
            if (operatorChar.Equals("==")) return Operator.EQUALS;
            if (operatorChar.Equals("!=")) return Operator.NOT_EQUALS;
            if (operatorChar.Equals(">")) return Operator.GREATER_THAN;
            if (operatorChar.Equals(">=")) return Operator.GREATER_THAN_EQUAL_TO;
            if (operatorChar.Equals("<")) return Operator.LESS_THAN;
            if (operatorChar.Equals("<=")) return Operator.LESS_THAN_EQUAL_TO;
            return Operator.NULL;
        }

        public static bool GetOperationResult(string operand1, string operand2, Operator op)
        {
            bool result = false;
            decimal firstOperand = decimal.MinusOne;
            decimal secOperand = decimal.MinusOne;
            // TryParse writes 0 on failure, so text such as AG compares as 0 in the ordering
            // cases; parsing follows the current culture.
            decimal.TryParse(operand1, out firstOperand);
            decimal.TryParse(operand2, out secOperand);
            // Numbers within 0.01 of each other count as equal for the ordering operators:
            // comparing 5.004 with 5 makes >= true and > false.
            if (Math.Abs(firstOperand - secOperand) < 0.01M)
            {
                firstOperand = secOperand;
            }
            switch (op)
            {
                case Operator.EQUALS:
                    // Equality compares the text and not the number, so 1.0 does not equal 1.
                    result = operand1.Equals(operand2);
                    break;
                case Operator.NOT_EQUALS:
                    result = (!operand1.Equals(operand2));
                    break;
                case Operator.GREATER_THAN:
                    result = firstOperand > secOperand;
                    break;
                case Operator.GREATER_THAN_EQUAL_TO:
                    result = firstOperand >= secOperand;
                    break;
                case Operator.LESS_THAN:
                    result = firstOperand < secOperand;
                    break;
                case Operator.LESS_THAN_EQUAL_TO:
                    result = firstOperand <= secOperand;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Rewrites a spec such as calendar(min=Today-5 max=EffectiveDate+30); each space-separated
        /// token must be key=Base+N or key=Base-N, or the indexing and int.Parse throw. Today and
        /// ApplicationDate are offset from today and EffectiveDate from issuedate. Any other base
        /// keeps today's date with no offset. Only the value text is swapped, so the wrapper and
        /// keys remain.
        /// </summary>
        public static string GetClientSideTransformationForDate(string dateCondition, DateTime issuedate, bool HTMLSBrowsers)
        {
            var oprands = dateCondition.Replace("calendar","").Replace("(", "").Replace(")", "").Split(' ');
            foreach (var oprand in oprands)
            {
                string value = oprand.Split('=')[1];
                bool containsPlus = value.Contains("+");
                int numberOfDays = containsPlus ? int.Parse(value.Split('+')[1]) : int.Parse(value.Split('-')[1]) * -1;
                string defaultDate = containsPlus ? value.Split('+')[0] : value.Split('-')[0];
                DateTime date = DateTime.Today;
                if (defaultDate == "ApplicationDate" || defaultDate == "Today")
                {
                    date = DateTime.Today.AddDays(numberOfDays);
                }
                else if (defaultDate == "EffectiveDate")
                {
                    date = issuedate.AddDays(numberOfDays);
                }
                if (HTMLSBrowsers)
                {
                    // When HTMLSBrowsers is true this Replace removes the value text, so the
                    // yyyy-MM-dd Replace below finds nothing and the MM/dd/yyyy form stays.
                    dateCondition = dateCondition.Replace(value, date.ToString("MM/dd/yyyy"));
                }
                dateCondition = dateCondition.Replace(value, date.ToString("yyyy-MM-dd"));
            }
            return dateCondition;
        }

        /// <summary>
        /// Turns a right-hand side such as &gt;=Today+5 or &lt;ApplicationDate-2MON into one
        /// formatted date, where MON marks months. The Replace calls swap the whole string, so the
        /// operator is dropped and the caller extracts it separately.
        /// </summary>
        public static string GetClientSideDateCondition(string dateCondition, bool HTMLSBrowsers)
        {
            bool containsPlus = dateCondition.Contains("+");
            bool containsMonth = dateCondition.Contains("MON");
            int daysOrMonth = 0;
            if (containsMonth)
            {
                // Both branches parse the text after the first + or -, so >=Today+3MON gives 3
                // months and <Today-2MON gives -2.
                daysOrMonth = containsPlus ? int.Parse(dateCondition.Substring(dateCondition.IndexOf(containsPlus ? "+" : "-") + 1).Replace("MON", "")) :
                                                        int.Parse(dateCondition.Substring(dateCondition.IndexOf(containsPlus ? "+" : "-") + 1).Replace("MON", "")) * -1;
            }
            else
            {
                daysOrMonth = containsPlus ? int.Parse(dateCondition.Split('+')[1]) : int.Parse(dateCondition.Split('-')[1]) * -1;
            }
            // Leading comparison characters are trimmed from the base. ApplicationDate is matched
            // with Contains, Today is matched exactly, and any other base leaves today's date
            // unshifted.
            string defaultDate = (containsPlus ? dateCondition.Split('+')[0] : dateCondition.Split('-')[0]).TrimStart('<', '>', '=', '!');
            DateTime date = DateTime.Today;
            if (defaultDate.Contains("ApplicationDate") || defaultDate == "Today")
            {
                if (!containsMonth)
                {
                    date = DateTime.Today.AddDays(daysOrMonth);
                }
                else
                {
                    date = DateTime.Today.AddMonths(daysOrMonth);
                }
            }
            if (HTMLSBrowsers)
            {
                dateCondition = dateCondition.Replace(dateCondition, date.ToString("MM/dd/yyyy"));
            }
            else
            {
                dateCondition = dateCondition.Replace(dateCondition, date.ToString("yyyy-MM-dd"));
            }
            return dateCondition;
        }

        /// <summary>
        /// Produces a statement that sets the target element's required flag; for
        /// a.checked||b.checked it becomes the OR of two null-guarded getElementById lookups.
        /// </summary>
        public static string GetClientSideScriptForRequiredValidation(string originalCondition, string targetElementId, bool HTMLSBrowsers = false)
        {            
            // Every # is removed, so #a.checked becomes a.checked.
            originalCondition = originalCondition.Replace('#'.ToString(), string.Empty);
                       
            // Splitting on the characters of || cuts at each single |, and RemoveEmptyEntries
            // drops the empty piece between the two pipes.
            string[] conditions = originalCondition.Split("||".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            string finalScript = string.Format(";document.getElementById('{0}').required=(" , targetElementId);
            // Any && passes the whole text through as raw JavaScript, with no element lookups and
            // no Date translation.
            if(originalCondition.Contains("&&"))
            {
                finalScript += originalCondition;
                finalScript += ");";
            }
            else
            {
                // Each non-date term must be id.prop, because its pieces become the format
                // arguments; a term without a dot throws FormatException.
                foreach (string condition in conditions)
                {
                    // Date operands look like "Date[id.prop]>Today+5". The operator characters
                    // after "]" are used as the JavaScript comparison operator.
                    if (condition.StartsWith("Date"))
                    {
                        // For Date[dob.value]>=Today+18, the element is dob, the property is
                        // value, the operator is >=, and the right side is today plus 18 days.
                        string leftExpression = condition.Split("[".ToCharArray())[1].Split("]".ToCharArray())[0];
                        string rightExpression = condition.Split("]".ToCharArray())[1];
                        finalScript += string.Format("(document.getElementById('{0}') && new Date(document.getElementById('{0}').{1})).getTime(){2} new Date('{3}').getTime() || "
                            , leftExpression.Split(".".ToCharArray())[0], leftExpression.Split(".".ToCharArray())[1], Regex.Match(rightExpression, "^[<>=!]+").Value, GetClientSideDateCondition(rightExpression, HTMLSBrowsers));

                    }
                    else
                        finalScript += string.Format("(document.getElementById('{0}') && document.getElementById('{0}').{1}) || ", condition.Split('.'));
                }
                // Strips the trailing || after the last term; at least one term is required,
                // otherwise LastIndexOf gives -1 and Remove throws.
                finalScript = finalScript.Remove(finalScript.LastIndexOf("||"), 2);
                finalScript += ");";
            }
            
            return finalScript;
        }

    }
}
