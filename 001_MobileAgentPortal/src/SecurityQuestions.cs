using System;

namespace MobileAgentPortal
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class SecurityQuestions {
    
        private string questionid;
    
        private string questionText;
    
        private string questionAnswer;
    
        public string QuestionId {
            get {
                return this.questionid;
            }
            set {
                this.questionid = value;
            }
        }
    
        public string QuestionText {
            get {
                return this.questionText;
            }
            set {
                this.questionText = value;
            }
        }
    
        public string QuestionAnswer {
            get {
                return this.questionAnswer;
            }
            set {
                this.questionAnswer = value;
            }
        }
    }

}
