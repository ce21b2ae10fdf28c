#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Names the image file of the static background picture.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class StaticImage : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "static";

      /// <summary>
      /// Member 'filename'
      /// </summary>
      private string m_filename;

      /// <summary>
      /// Initializes a new instance of the <see cref="StaticImage"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public StaticImage(Base parent) : base(parent) {}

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
      /// Returns the file name. The persisted default is an empty string.
      /// </summary>
      public string Value
      {
         get
         {
            return m_filename;
         }
      }
      /// <summary>
      /// Creates a node.
      /// </summary>
      public static StaticImage CreateNode(Base parent)
      {
         return new StaticImage(parent);
      }

      /// <summary>
      /// Persists the specified stream.
      /// </summary>
      /// <param name="stream">The stream.</param>
      /// <param name="msgSink">The message system.</param>
      [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1431:WhereClausesOnSeparateLines", Justification = "Reviewed. Suppression is OK here.")]
      protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) 
      { 
         // The attribute is named after the tag, "static", and defaults to the empty string when
         // absent.
         stream.Persist(this, Tag, ref m_filename, string.Empty);
      }

   }

}

#pragma warning restore 1591
