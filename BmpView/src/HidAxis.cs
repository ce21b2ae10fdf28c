#pragma warning disable 1591

#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;

using BraveRia;

#endregion

namespace BmpView
{
   /// <summary>
   /// Describes one axis control: its HID number, its resting value and the deadzone around that
   /// value.
   /// </summary>
   [CLSCompliant(false)]

   public sealed class HidAxis : Base
   {
      /// <summary>
      /// The static tag
      /// </summary>
      public static readonly string StaticTag = "axis";

      /// <summary>
      /// Member 'hid'
      /// </summary>
      private uint m_hid;

      /// <summary>
      /// Member 'deadzone'
      /// </summary>
      private uint m_deadzone;

      /// <summary>
      /// Member 'default'
      /// </summary>
      private uint m_default;

      /// <summary>
      /// Initializes a new instance of the <see cref="HidAxis"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      public HidAxis(Base parent) : base(parent) {}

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
      public uint Hid
      {
         get
         {
            return m_hid;
         }
      }
      /// <summary>
      /// Used with Default to decide when the axis counts as active. See ActiveHighlight.Active.
      /// </summary>
      public uint DeadZone
      {
         get
         {
            return m_deadzone;
         }
      }
      /// <summary>
      /// The resting value of the axis. The deadzone is measured from this value.
      /// </summary>
      public uint Default
      {
         get
         {
            return m_default;
         }
      }
      /// <summary>
      /// Creates a node.
      /// </summary>
      public static HidAxis CreateNode(Base parent)
      {
         return new HidAxis(parent);
      }

      /// <summary>
      /// Persists the specified stream.
      /// </summary>
      /// <param name="stream">The stream.</param>
      /// <param name="msgSink">The message system.</param>
      [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1431:WhereClausesOnSeparateLines", Justification = "Reviewed. Suppression is OK here.")]
      protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) 
      { 
         // The HID number is stored under the attribute "axis", the tag name itself.
         stream.Persist(this, StaticTag, ref m_hid);
         // Attribute names are fixed by the schema file, so they must stay in step with it.
         stream.Persist(this, "deadzone", ref m_deadzone);
         stream.Persist(this, "default", ref m_default);
      }

   }

}

#pragma warning restore 1591
