#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// One view-switching button. Its id, images and anchor come from child nodes.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class ViewButton : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "viewbutton";

      /// <summary>
      /// Initializes a new instance of the <see cref="ViewButton"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public ViewButton(Base parent) : base(parent) {}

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
      public static ViewButton CreateNode(Base parent)
      {
         return new ViewButton(parent);
      }

   }

}

#pragma warning restore 1591
