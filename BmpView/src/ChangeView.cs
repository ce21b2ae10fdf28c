#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Container for the view-switching buttons. It carries no attributes of its own.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class ChangeView : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "changeview";

      /// <summary>
      /// Initializes a new instance of the <see cref="ChangeView"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public ChangeView(Base parent) : base(parent) {}

      /// <summary>
      /// Gets the node tag.
      /// </summary>
      public override string Tag
      {
         get
         {
            // Must match the tag used when this type is registered in BmpViewSchema.
            return StaticTag;
         }
      }
      /// <summary>
      /// Creates a node.
      /// </summary>
      public static ChangeView CreateNode(Base parent)
      {
         return new ChangeView(parent);
      }

   }

}

#pragma warning restore 1591
