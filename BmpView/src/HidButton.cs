#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Describes one button control, identified by its HID number.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class HidButton : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "button";

      /// <summary>
      /// Member 'hid'
      /// </summary>
      private uint m_hid;

      /// <summary>
      /// Initializes a new instance of the <see cref="HidButton"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public HidButton(Base parent) : base(parent) {}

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
      /// Read-only here. The value is set only when the node is persisted from the file.
      /// </summary>
      public uint Hid
      {
         get
         {
            return m_hid;
         }
      }
      /// <summary>
      /// Creates a node.
      /// </summary>
      public static HidButton CreateNode(Base parent)
      {
         return new HidButton(parent);
      }

      /// <summary>
      /// Persists the specified stream.
      /// </summary>
      /// <param name="stream">The stream.</param>
      /// <param name="msgSink">The message system.</param>
      [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1431:WhereClausesOnSeparateLines", Justification = "Reviewed. Suppression is OK here.")]
      protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) 
      { 
         // The attribute name is the tag itself, so the file stores the HID number under "button".
         stream.Persist(this, StaticTag, ref m_hid);
      }

   }

}

#pragma warning restore 1591
