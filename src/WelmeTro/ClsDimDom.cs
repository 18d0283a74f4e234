namespace WelmeTro
{
    /// <summary>
    /// Pairs a dimension with its domain. Typed dimensions supply row identifiers such as PAN and
    /// customer name.
    /// </summary>
    public class ClsDimDom
    {
        /// <summary>
        ///Property for Dimension tagname.
        /// </summary>
        public string PropPubStrDimension { get; set; }
        /// <summary>
        /// Code the renderers use to place the domain. In Sections 2 and 3 the cell is this value
        /// minus 1001.
        /// </summary>
        public ushort PropPubStrDimensionHashCode { get; set; }

        /// <summary>
        ///Property for Dimension's Domain value
        /// </summary>
        public string PropPubStrDomain { get; set; }

        /// <summary>
        ///Property for Dimension's Domain Member value
        /// </summary>
        public string PropPubStrDomainMember { get; set; }
    }
}
