#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Container node for the button, axis and grouped-control nodes. It carries no attributes of
   /// its own.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class Controls : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "controls";

      /// <summary>
      /// Initializes a new instance of the <see cref="Controls"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public Controls(Base parent) : base(parent) {}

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
      public static Controls CreateNode(Base parent)
      {
         return new Controls(parent);
      }

   }

}

#pragma warning restore 1591
