#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Groups the pos, size and frompos nodes of one highlight. It carries no attributes of its own.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class ActiveGraphics : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "activegfx";

      /// <summary>
      /// Initializes a new instance of the <see cref="ActiveGraphics"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public ActiveGraphics(Base parent) : base(parent) {}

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
      public static ActiveGraphics CreateNode(Base parent)
      {
         return new ActiveGraphics(parent);
      }

   }

}

#pragma warning restore 1591
