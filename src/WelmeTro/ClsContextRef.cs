using System.Collections.Generic;

namespace WelmeTro
{
    /// <summary>
    ///Represents Regulatory element calues with a specific context dimension and domain combination
    /// </summary>
    public class ClsContextRef
    {
        /// <summary>
        ///Public property with primary element tag name.
        /// </summary>
        public string PropPubStrPrimaryElement { get; set; }
        /// <summary>
        /// Numeric code of the primary element. The renderers switch on it to pick the table cell,
        /// so changing a code moves or drops the value in the output.
        /// </summary>
        public ushort PropPubStrPrimaryElementHashCode { get; set; }


        /// <summary>
        ///List of Dimensions and its domain.
        /// </summary>
        /// <value>The PropPubLstDimDom</value>
        public List<ClsDimDom> PropPubLstDimDom { get; set; }

        /// <summary>
        ///Property for element value.
        /// </summary>
        /// <value>The PropPubStrValue</value>
        public string PropPubStrValue { get; set; }

        /// <summary>
        ///Property for context from date.
        /// </summary>
        /// <value>The PropPubStrFromDate</value>
        public string PropPubStrFromDate { get; set; }

        /// <summary>
        ///Property for context to date.
        /// </summary>
        /// <value>The PropPubStrToDate</value>
        public string PropPubStrToDate { get; set; }

        /// <summary>
        ///Property for element's context.
        /// </summary>
        /// <value>The PropPubStrContextRef</value>
        public string PropPubStrContextRef { get; set; }

        /// <summary>
        ///Property for element value unit.
        /// </summary>
        /// <value>The PropPubUnit</value>
        public string PropPubUnit { get; set; }

        /// <summary>
        ///Property for element value decimal places.
        /// </summary>
        /// <value>The PropPubDecimals</value>
        public string PropPubDecimals { get; set; }

        /// <summary>
        ///List of Typed Dimensions and its domain.
        /// </summary>
        /// <value>The PropPubLstTypedDimDom</value>
        public List<ClsDimDom> PropPubLstTypedDimDom { get; set; }
        /// <summary>
        /// Footnote id and text for this value. They stay null unless set.
        /// </summary>
        public string PropPubStrFootNoteId { get; set; }
        public string PropPubStrFootNoteValue { get; set; }
        /// <summary>
        ///Constructor of class.
        /// </summary>
        /// <seealso cref="WelmeTro.ClsContextRef"/>
        public ClsContextRef()
        {
            // Only the two lists are created here. All string properties stay null until assigned,
            // and the hash code starts at zero.
            this.PropPubLstDimDom = new List<ClsDimDom>();
            this.PropPubLstTypedDimDom = new List<ClsDimDom>();
        }
    }
}
