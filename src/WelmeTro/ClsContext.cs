using System.Collections.Generic;

namespace WelmeTro
{
    /// <summary>
    /// Represent Regulatory element calues with a specific context dimension and domain combination
    /// </summary>
    public class ClsContext
    {
        /// <summary>
        ///Public property with Context ID.
        /// </summary>
        public string PropPubStrContextID { get; set; }

           /// <summary>
        ///List of Dimensions and its domain.
        /// </summary>
        /// <value>The PropPubLstDimDom</value>
        public List<ClsDimDom> PropPubLstDimDom { get; set; }

        /// <summary>
        ///List of Typed Dimensions and its domain.
        /// </summary>
        /// <value>The PropPubLstTypedDimDom</value>
        public List<ClsDimDom> PropPubLstTypedDimDom { get; set; }

        /// <summary>
        ///List of Dynamic values of Dimension's Domain.
        /// </summary>
        /// <value>The PropPubLstDynDimDom</value>
        public List<ClsDimDom> PropPubLstDynDimDom { get; set; }

        /// <summary>
        ///Constructor of class.
        /// </summary>
        /// <seealso cref="WelmeTro.ClsContext"/>
        public ClsContext()
        {
            // All three lists start empty so the renderers can read Count and iterate without null
            // checks. The count of typed dimensions decides whether a context becomes a numbered
            // row, a Total row or is skipped.
            this.PropPubLstDimDom = new List<ClsDimDom>();
            this.PropPubLstTypedDimDom = new List<ClsDimDom>();
            this.PropPubLstDynDimDom= new List<ClsDimDom>();
        }
    }
}
