#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Root node of a controller layout file. It carries no attributes of its own.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class Controller : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "controller";

      /// <summary>
      /// Initializes a new instance of the <see cref="Controller"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public Controller(Base parent) : base(parent) {}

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
      public static Controller CreateNode(Base parent)
      {
         return new Controller(parent);
      }

   }

}

#pragma warning restore 1591
