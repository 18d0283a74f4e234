using System.Collections.Generic;

namespace WelmeTro
{
    /// <summary>
    /// Represent Regulatory element calues with a specific context dimension and domain combination
    /// </summary>
    public class ClsCollection
    {
        /// <summary>
        /// The constructor does not create this. It must be assigned before rendering, because
        /// every entry's Context is dereferenced.
        /// </summary>
        public ClsContext Context;

        /// <summary>
        ///Public property with list of Contextrefs and its attribute.
        /// </summary>
        /// <value>The ContextRefList.</value>
        public List<ClsContextRef> ContextRefList;

        /// <summary>
        ///Constructor of class.
        /// </summary>
        /// <seealso cref="WelmeTro.ClsCollection"/>
        public ClsCollection()
        {
            // Starts empty, so a collection with no values renders blank cells instead of failing.
            this.ContextRefList = new List<ClsContextRef>();
        }
    }
}
