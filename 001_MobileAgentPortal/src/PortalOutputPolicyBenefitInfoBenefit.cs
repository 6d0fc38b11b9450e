/*
 * Holds one benefit row of a quoted policy: product identity, amounts, premiums for each payment
 * mode, and spouse and dependent flags. The policy class in the same namespace keeps arrays of
 * these rows for the insured and the spouse. It derives its coverage flags from ProductId
 * prefixes, ProductDesc text, ExtKey1 and the Spouse and Dependents strings. Premium getters round
 * on read, so stored values keep full precision and only the exposed values are cut to cents.
 */
namespace MobileAgentPortal
{
   [System.SerializableAttribute()]
   public class PortalOutputPolicyBenefitInfoBenefit 
   {
      private string lOBField;

      private string productIdField;

      private string productDescField;

      /// <summary>
      /// A long, so an absent amount reads as 0, not null.
      /// </summary>
      private long benefitAmountField;

      private string benefitTypeField;

      private string benefitNameTypeField;

      private string component_TypeField;

      private string deductibleField;

      /// <summary>
      /// Kept unrounded; rounding happens only in the getter, so repeated reads and writes do not
      /// compound the rounding.
      /// </summary>
      private decimal premiumField;

      private string benefitPeriodField;

      /// <summary>
      /// The policy treats a row as cancer coverage when ExtKey1 is exactly "03" and ProductId
      /// starts with GTHHC or UNHHC. Comparison is ordinal, so " 03" or "3" does not match.
      /// </summary>
      private string extKey1Field;

      private string extKey2Field;

      private string extKey3Field;

      private string extKey4Field;

      private decimal monthlypremiumField;

      private decimal quarterlypremiumField;
      private decimal semiannualpremiumField;

      private decimal annualpremiumField;

      private string quoteLabelField;

      /// <summary>
      /// Kept as text rather than bool. The policy's Dependents getter matches only the exact
      /// string "True", so "true" or "TRUE" on any row counts as false.
      /// </summary>
      private string dependentsField = "False";

      /// <summary>
      /// The policy's Spouse getter reports "True" when any insured row holds exactly "True" here.
      /// </summary>
      private string spouseField = "False";

      /// <summary>
      /// Nullable, so a row with no order reads as null rather than 0. Values are limited to the
      /// short range, -32768 to 32767.
      /// </summary>
      private System.Nullable<short> displayOrderField;

      private string parentProductIdField;

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string LOB
      {
         get
         {
            return this.lOBField;
         }
         set
         {
            this.lOBField = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string ProductId
      {
         // The policy's coverage flags call StartsWith on this value. Only the policy's validate
         // step, run before the cancer checks, swaps a null here for an empty string, and it does
         // so by mutating the row itself.
         get
         {
            return this.productIdField;
         }
         set
         {
            this.productIdField = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string ProductDesc
      {
         // The policy's cancer flags lower-case this text and look for "cancer" anywhere in it, so
         // "Cancer Plan" matches.
         get
         {
            return this.productDescField;
         }
         set
         {
            this.productDescField = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public long BenefitAmount
      {
         get
         {
            return this.benefitAmountField;
         }
         set
         {
            this.benefitAmountField = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string BenefitType
      {
         get
         {
            return this.benefitTypeField;
         }
         set
         {
            this.benefitTypeField = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string BenefitNameType
      {
         get
         {
            return this.benefitNameTypeField;
         }
         set
         {
            this.benefitNameTypeField = value;
         }
      }

      /// <summary>
      /// Has no XmlElement attribute, unlike the properties above. XmlSerializer still writes every
      /// public read/write property, here with its default element settings; the same holds for the
      /// properties below.
      /// </summary>
      public string Component_Type
      {
         get
         {
            return this.component_TypeField;
         }
         set
         {
            this.component_TypeField = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string Deductible
      {
         get
         {
            return this.deductibleField;
         }
         set
         {
            this.deductibleField = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public decimal Premium
      {
         get
         {
            // Math.Round with two digits uses banker's rounding on the decimal. For example 10.125
            // becomes 10.12, but 10.135 becomes 10.14.
            return System.Math.Round(this.premiumField, 2);
         }
         set
         {
            this.premiumField = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string BenefitPeriod
      {
         get
         {
            return this.benefitPeriodField;
         }
         set
         {
            this.benefitPeriodField = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string ExtKey1
      {
         get
         {
            return this.extKey1Field;
         }
         set
         {
            this.extKey1Field = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string ExtKey2
      {
         get
         {
            return this.extKey2Field;
         }
         set
         {
            this.extKey2Field = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string ExtKey3
      {
         get
         {
            return this.extKey3Field;
         }
         set
         {
            this.extKey3Field = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public string ExtKey4
      {
         get
         {
            return this.extKey4Field;
         }
         set
         {
            this.extKey4Field = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public decimal MonthlyPremium
      {
         get
         {
            // The same two-place banker's rounding applies to every premium getter. Mode premiums
            // therefore need not add up to the rounded annual figure: three monthly amounts of
            // 8.335 each read as 8.34, giving 25.02.
            return System.Math.Round(this.monthlypremiumField, 2);
         }
         set
         {
            this.monthlypremiumField = value;
         }
      }

      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public decimal QuarterlyPremium
      {
         get
         {
            return System.Math.Round(this.quarterlypremiumField, 2);
         }
         set
         {
            this.quarterlypremiumField = value;
         }
      }
      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public decimal SemiAnnualPremium
      {
         get
         {
            return System.Math.Round(this.semiannualpremiumField, 2);
         }
         set
         {
            this.semiannualpremiumField = value;
         }
      }
      [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
      public decimal AnnualPremium
      {
         get
         {
            return System.Math.Round(this.annualpremiumField, 2);
         }
         set
         {
            this.annualpremiumField = value;
         }
      }

      /// <summary>
      /// Plain pass-through text; nothing shown reads or derives it.
      /// </summary>
      public string QuoteLabel
      {
         get
         {
            return this.quoteLabelField;
         }
         set
         {
            this.quoteLabelField = value;
         }
      }

      public System.Nullable<short> DisplayOrder
      {
         get
         {
            return this.displayOrderField;
         }
         set
         {
            this.displayOrderField = value;
         }
      }

      public string Dependents
      {
         get
         {
            return this.dependentsField;
         }
         set
         {
            this.dependentsField = value;
         }
      }

      /// <summary>
      /// Stored as given, with no check that the text is "True" or "False"; any other text is
      /// treated as not "True" by the policy.
      /// </summary>
      public string Spouse
      {
         get
         {
            return this.spouseField;
         }
         set
         {
            this.spouseField = value;
         }
      }

      public string ParentProductId
      {
         get
         {
            return this.parentProductIdField;
         }
         set
         {
            this.parentProductIdField = value;
         }
      }
   }
}
