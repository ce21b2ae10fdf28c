#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Identifier string of the node that holds it.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class Id : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "id";

      /// <summary>
      /// Member 'value'
      /// </summary>
      private string m_value;

      /// <summary>
      /// Initializes a new instance of the <see cref="Id"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public Id(Base parent) : base(parent) {}

      /// <summary>
      /// Gets the node tag.
      /// </summary>
      public override string Tag
      {
         get
         {
            return StaticTag;
         }
      }
      /// <summary>
      /// Returns the identifier. The persisted default is an empty string.
      /// </summary>
      public string Value
      {
         get
         {
            return m_value;
         }
      }
      /// <summary>
      /// Creates a node.
      /// </summary>
      public static Id CreateNode(Base parent)
      {
         return new Id(parent);
      }

      /// <summary>
      /// Persists the specified stream.
      /// </summary>
      /// <param name="stream">The stream.</param>
      /// <param name="msgSink">The message system.</param>
      [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1431:WhereClausesOnSeparateLines", Justification = "Reviewed. Suppression is OK here.")]
      protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) 
      { 
         // The attribute is named "id" after the tag, and defaults to the empty string when
         // absent.
         stream.Persist(this, Tag, ref m_value, string.Empty);
      }

   }

}

#pragma warning restore 1591
