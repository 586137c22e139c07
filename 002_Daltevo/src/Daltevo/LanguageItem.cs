/*
 * Plain settable holder for one language: a string code, a display name and an integer code page,
 * left null or zero until assigned.
 */
namespace Daltevo {
    public class LanguageItem {
        private int codePageValue;
        private string codeValue;
        private string nameValue;

        public string Code {
            get {
                return this.codeValue;
            }
            set {
                this.codeValue = value;
            }
        }
        public int CodePage {
            get {
                return this.codePageValue;
            }
            set {
                this.codePageValue = value;
            }
        }
        public string Name {
            get {
                return this.nameValue;
            }
            set {
                this.nameValue = value;
            }
        }
    }
}
