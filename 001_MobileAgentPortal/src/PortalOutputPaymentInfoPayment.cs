namespace MobileAgentPortal
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [XmlTypeAttribute(AnonymousType = true)]
    public class PortalOutputPaymentInfoPayment
    {

        private string bankNameField;

        private string bankAddressField;

        private string bankCityField;

        private string bankStateField;

        private string bankZipField;

        private string bankInsuredNameField;

        private string bankPhoneField;

        private string paymentModeField;

        private string paymentFormField;

        private string billDayField;

        private string accountNumberField;

        private string aBANumberField = "";

        private string cCTypeField;

        private string cCExpiryDateField;

        private string listBillGroupIdField;

        private string cashwithAppField;

        private string payerSignatureBox;

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BankName
        {
            get
            {
                return this.bankNameField;
            }
            set
            {
                this.bankNameField = value?.Replace('&', ' ');
            }
        }

        /// <remarks/>
        public string BankAddress
        {
            get
            {
                return this.bankAddressField;
            }
            set
            {
                this.bankAddressField = value;
            }
        }

        /// <remarks/>
        public string BankCity
        {
            get
            {
                return this.bankCityField;
            }
            set
            {
                this.bankCityField = value;
            }
        }

        /// <remarks/>
        public string BankState
        {
            get
            {
                return this.bankStateField;
            }
            set
            {
                this.bankStateField = value;
            }
        }

        /// <remarks/>
        public string BankZip
        {
            get
            {
                return this.bankZipField;
            }
            set
            {
                this.bankZipField = value;
            }
        }

        /// <remarks/>
        public string BankPhone
        {
            get
            {
                return this.bankPhoneField;
            }
            set
            {
                this.bankPhoneField = value;
            }
        }

        /// <remarks/>
        public string BankInsuredName
        {
            get
            {
                return this.bankInsuredNameField;
            }
            set
            {
                this.bankInsuredNameField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PaymentMode
        {
            get
            {
                return this.paymentModeField;
            }
            set
            {
                this.paymentModeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PaymentForm
        {
            get
            {
                return this.paymentFormField;
            }
            set
            {
                this.paymentFormField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BillDay
        {
            get
            {
                return this.billDayField;
            }
            set
            {
                this.billDayField = value;
            }
        }

        public String BillDayShortFormat
        {
            get
            {
                try
                {
                    DateTime convertedValue;

                    if (DateTime.TryParse(billDayField, out convertedValue))
                    {
                        // Successfully parsed.
                        return convertedValue.ToString("MM/dd/yyyy");
                    }
                }
                catch (Exception)
                {

                }

                return billDayField;
            }
        }
        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string AccountNumber
        {
            get
            {
                return this.accountNumberField;
            }
            set
            {
                this.accountNumberField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ABANumber
        {
            get
            {
                return this.aBANumberField;
            }
            set
            {
                this.aBANumberField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CCType
        {
            get
            {
                return this.cCTypeField;
            }
            set
            {
                this.cCTypeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CCExpiryDate
        {
            get
            {
                return this.cCExpiryDateField;
            }
            set
            {
                this.cCExpiryDateField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ListBillGroupId
        {
            get
            {
                return this.listBillGroupIdField;
            }
            set
            {
                this.listBillGroupIdField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string CashwithApp
        {
            get
            {
                return this.cashwithAppField;
            }
            set
            {
                this.cashwithAppField = value;
            }
        }
        public string PayerSignatureBox
        {
            get
            {
                return this.payerSignatureBox;
            }
            set
            {
                this.payerSignatureBox = value;
            }
        }
    }
}
