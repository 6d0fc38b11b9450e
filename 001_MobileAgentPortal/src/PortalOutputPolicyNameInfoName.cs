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
    public class PortalOutputPolicyNameInfoName
    {
        const int ERROR = -1;
        private string giFlagSet = "False";

        private string sectionIdField;

        private string nameTypeField;

        private string namePrefixField;

        private string firstNameField;

        private string lastNameField;

        private string middleNameField;

        private string nameSuffixField;

        private Nullable<System.DateTime> birthDateField;

        private Nullable<System.DateTime> issuedDate;
        private decimal appAgeField;
        private decimal issueAgeField;

        private string genderField;

        private string maritalStatusField;

        private string sSNField;

        private string beneficiarySequenceField;

        private string beneficiarySplitField;

        private string beneficiaryAddressField;

        private string relaField;

        private string nameFormatField;

        private string heightFeetField;

        private string heightInchesField;

        private string weightField;

        private string uwclsField;

        private string occupationField;

        private string placeOfBirthField;

        private string dutiesField;

        private string lengthEmploymentField;

        private string driversLicenseField;

        private string dlIssueStateField;

        private string dlReasonField;

        private string citizenshipField;

        private string medicareClaimNumberField;

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string GIFlagSet
        {
            get
            {
                return this.giFlagSet;
            }
            set
            {
                this.giFlagSet = value;
            }
        }
        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NameType
        {
            get
            {
                return this.nameTypeField;
            }
            set
            {
                this.nameTypeField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NamePrefix
        {
            get
            {
                return this.namePrefixField;
            }
            set
            {
                this.namePrefixField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FirstName
        {
            get
            {
                return this.firstNameField;
            }
            set
            {
                this.firstNameField = value?.Replace('&', ' ');
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LastName
        {
            get
            {
                return this.lastNameField;
            }
            set
            {
                this.lastNameField = value?.Replace('&', ' ');
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MiddleName
        {
            get
            {
                return this.middleNameField;
            }
            set
            {
                this.middleNameField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NameSuffix
        {
            get
            {
                return this.nameSuffixField;
            }
            set
            {
                this.nameSuffixField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Nullable<System.DateTime> BirthDate
        {
            get
            {
                return this.birthDateField;
            }
            set
            {
                this.birthDateField = value;
            }
        }

        public String BirthDateShortFormat
        {
            get
            {
                if (birthDateField.HasValue)
                {
                    return birthDateField.Value.Year.ToString() + "-" + birthDateField.Value.Month.ToString() + "-" + birthDateField.Value.Day.ToString();
                }

                return "";
            }
        }

        [Newtonsoft.Json.JsonIgnore()]
        public decimal MedSupAge
        {
            get
            {
                decimal medSupAge = ERROR;
                medSupAge = Helpers.calculateAgeFromBirthday(birthDateField, DateTime.Today);
                if (medSupAge != ERROR)
                {
                    if (medSupAge >= 64.5M && medSupAge < 65M)
                    {
                        medSupAge = 65M;
                    }
                }
                return medSupAge;
            }
        }


        public int IssueAgeForSubmission
        {
            get
            {
                issueAgeField = Helpers.calculateAgeFromBirthday(birthDateField, issuedDate);
                return Convert.ToInt32(Math.Floor(issueAgeField));
            }
        }


        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Nullable<System.DateTime> IssuedDate
        {
            get
            {
                return this.issuedDate;
            }
            set
            {
                this.issuedDate = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal AppAge
        {
            get
            {
                appAgeField = Helpers.calculateAgeFromBirthday(birthDateField, DateTime.Today);
                if (appAgeField > 65.5M && appAgeField < 65.6M)
                {
                    appAgeField = 65.6M;
                }
                return appAgeField;
            }
           
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IssueAge
        {
            get
            {
                issueAgeField = Helpers.calculateAgeFromBirthday(birthDateField, issuedDate);
                return issueAgeField;
            }
           
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Gender
        {
            get
            {
                return this.genderField;
            }
            set
            {
                this.genderField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string MaritalStatus
        {
            get
            {
                return this.maritalStatusField;
            }
            set
            {
                this.maritalStatusField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SSN
        {
            get
            {
                return this.sSNField;
            }
            set
            {
                this.sSNField = value;
            }
        }

        public string MedicareClaimNumber
        {
            get
            {
                return this.medicareClaimNumberField;
            }
            set
            {
                this.medicareClaimNumberField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BeneficiarySequence
        {
            get
            {
                return this.beneficiarySequenceField;
            }
            set
            {
                this.beneficiarySequenceField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BeneficiarySplit
        {
            get
            {
                return this.beneficiarySplitField;
            }
            set
            {
                this.beneficiarySplitField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BeneficiaryAddress
        {
            get
            {
                return this.beneficiaryAddressField;
            }
            set
            {
                this.beneficiaryAddressField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Rela
        {
            get
            {
                return this.relaField;
            }
            set
            {
                this.relaField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NameFormat
        {
            get
            {
                return this.nameFormatField;
            }
            set
            {
                this.nameFormatField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string HeightFeet
        {
            get
            {
                return this.heightFeetField;
            }
            set
            {
                this.heightFeetField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string HeightInches
        {
            get
            {
                return this.heightInchesField;
            }
            set
            {
                this.heightInchesField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Weight
        {
            get
            {
                return this.weightField;
            }
            set
            {
                this.weightField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Uwcls
        {
            get
            {
                return this.uwclsField;
            }
            set
            {
                this.uwclsField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Occupation
        {
            get
            {
                return this.occupationField;
            }
            set
            {
                this.occupationField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Duties
        {
            get
            {
                return this.dutiesField;
            }
            set
            {
                this.dutiesField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LengthEmployment
        {
            get
            {
                return this.lengthEmploymentField;
            }
            set
            {
                this.lengthEmploymentField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PlaceOfBirth
        {
            get
            {
                return this.placeOfBirthField;
            }
            set
            {
                this.placeOfBirthField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DriversLicense
        {
            get
            {
                return this.driversLicenseField;
            }
            set
            {
                this.driversLicenseField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DLIssueState
        {
            get
            {
                return this.dlIssueStateField;
            }
            set
            {
                this.dlIssueStateField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string DLReason
        {
            get
            {
                return this.dlReasonField;
            }
            set
            {
                this.dlReasonField = value;
            }
        }

        /// <remarks/>
        [XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Citizenship
        {
            get
            {
                return this.citizenshipField;
            }
            set
            {
                this.citizenshipField = value;
            }
        }
        public string SectionId
        {
            get
            {
                return this.sectionIdField;
            }
            set
            {
                this.sectionIdField = value;
            }
        }
    }
}
