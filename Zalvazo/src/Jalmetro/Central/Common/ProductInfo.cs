/*
 * Describes products by category, publisher and store product ID. The list serializes under a
 * Products root with one Product element per entry. It finds a product by store ID and clones
 * deeply, giving the copy new ProductInfo objects with the same field values.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Jalmetro.Central.Common
{
    [Serializable()]
    public sealed class ProductInfo
    {
        private string _CategoryName = string.Empty;
        private string _PublisherName = string.Empty;
        private string _StoreProductID = string.Empty;

        public string CategoryName
        {
            get { return (_CategoryName); }
            set { _CategoryName = value; }
        }

        public string PublisherName
        {
            get { return (_PublisherName); }
            set { _PublisherName = value; }
        }

        public string StoreProductID
        {
            get { return (_StoreProductID); }
            set { _StoreProductID = value; }
        }
    }


    [Serializable()]
    [XmlRoot("Products")]
    public sealed class ProductList : ICloneable
    {
        private List<ProductInfo> _Items = new List<ProductInfo>();

        [XmlElement("Product")]
        public List<ProductInfo> Items
        {
            get { return (_Items); }
            set { _Items = value; }
        }

        /// <summary>
        /// Despite the parameter name, the match is on StoreProductID, exact and case-sensitive;
        /// the first hit is returned, and null when none matches. A product whose category or
        /// publisher equals the argument is not found this way.
        /// </summary>
        [XmlIgnore]
        public ProductInfo this[string ProductName]
        {
            get 
            {
                ProductInfo pi = null;

                foreach (ProductInfo pii in Items)
                {
                    if (pii.StoreProductID == ProductName)
                    {
                        pi = pii;
                        break;
                    }
                }

                return (pi);
            }
        }



        #region ICloneable Members

        public object Clone()
        {
            ProductList copy = new ProductList();

            // A null list yields a copy with a null list, and null entries below are copied as
            // null, so count and order match the source.
            if (Items == null)
            {
                copy.Items = null;
                return (copy);
            }

            foreach (ProductInfo pi in Items)
            {
                ProductInfo piCopy = null;

                if (pi != null)
                {
                    piCopy = new ProductInfo();
                    piCopy.CategoryName = pi.CategoryName;
                    piCopy.PublisherName = pi.PublisherName;
                    piCopy.StoreProductID = pi.StoreProductID;
                }

                copy.Items.Add(piCopy);
            }

            return (copy);
        }

        #endregion
    }
}
