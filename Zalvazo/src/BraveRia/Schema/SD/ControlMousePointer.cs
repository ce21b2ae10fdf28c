/*
 * Schema node for a mouse pointer that exposes per-axis settings by searching its own
 * ControlMouseAxis children. X settings use the child whose Hid is 65584u and Y settings the one
 * with 65585u. Each accessor scans the children in order, stops at the first axis with that Hid
 * and works on its EnvelopeSensitivity child. When the axis or sensitivity node is missing,
 * getters return fixed defaults and setters change nothing.
 */
using System;

namespace BraveRia.Schema.SD { 

	public class ControlMousePointer : NodeControl, IMousePointer  {
		#region Static Tag
		private static string s_tag = "mousepointer";
		
		public static string StaticTag {
			get { return s_tag;	}		
		}
		#endregion
		#region Construction
		public ControlMousePointer(Base parent) : base(parent) {
		}
		
		public static ControlMousePointer CreateNode(Base parent) {
			return new ControlMousePointer(parent);
		}
		#endregion
		
		#region Tag
		public override String Tag {
			get { return s_tag; }		
		}
		#endregion

		#region Programable
		public override bool Programable {
			get { return false; }
		}
		#endregion

		#region Properties
		public int MiddleHandlePosition {
			get { return m_middleHandlePosition; }
			set { m_middleHandlePosition = value; }
		}

		public uint XSensitivity {
			get { return GetSensitivity(65584u); }
			set { SetSensitivity(65584u, value); }
		}

		public uint YSensitivity {
			get { return GetSensitivity(65585u); }
			set { SetSensitivity(65585u, value); }
		}

		/// <summary>
		/// Starts from 1 and keeps it unless the matching axis has a sensitivity child. The loop
		/// breaks at the first axis with the Hid even when it has no sensitivity node, so a later
		/// axis with the same Hid is never read.
		/// </summary>
		private uint GetSensitivity(uint hid) {
			uint ret;
			ret = 1;
			
			foreach (Base node in this) {
				ControlMouseAxis control;
				control = node as ControlMouseAxis;
				if (control != null) {
					if (hid == control.Hid) {
						EnvelopeSensitivity sensitivity;
						sensitivity = control.FindChild(EnvelopeSensitivity.StaticTag) as EnvelopeSensitivity;
						if (sensitivity != null) {
							ret = sensitivity.Sensitivity;
						}
						break;
					}
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Touches only the first axis with the Hid. A missing axis or sensitivity child makes the
		/// call a silent no-op.
		/// </summary>
		private void SetSensitivity(uint hid, uint value) {
			foreach (Base node in this) {
				ControlMouseAxis control;
				control = node as ControlMouseAxis;
				if (control != null) {
					if (hid == control.Hid) {
						EnvelopeSensitivity sensitivity;
						sensitivity = control.FindChild(EnvelopeSensitivity.StaticTag) as EnvelopeSensitivity;
						if (sensitivity != null) {
							sensitivity.Sensitivity = value;
						}
						break;
					}
				}
			}
		}

		public uint XMin {
			get { return GetMinMax(65584u, true); }
			set { SetMinMax(65584u, value, true); }
		}
		
		public uint XMax {
			get { return GetMinMax(65584u, false); }
			set { SetMinMax(65584u, value, false); }
		}

		public uint YMin {
			get { return GetMinMax(65585u, true); }
			set { SetMinMax(65585u, value, true); }
		}
		
		public uint YMax {
			get { return GetMinMax(65585u, false); }
			set { SetMinMax(65585u, value, false); }
		}

		/// <summary>
		/// minValue picks both the field and the default: with no matching axis or sensitivity
		/// node, XMin reads 1 and XMax reads 100.
		/// </summary>
		private uint GetMinMax(uint hid, bool minValue) {
			uint ret;
			ret = minValue ? 1u : 100u;
			
			foreach (Base node in this) {
				ControlMouseAxis control;
				control = node as ControlMouseAxis;
				if (control != null) {
					if (hid == control.Hid) {
						EnvelopeSensitivity sensitivity;
						sensitivity = control.FindChild(EnvelopeSensitivity.StaticTag) as EnvelopeSensitivity;
						if (sensitivity != null) {
							ret = minValue ? sensitivity.Min : sensitivity.Max;
						}
						break;
					}
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Nothing is created when the sensitivity node is absent, so a later get still returns the
		/// 1 or 100 default.
		/// </summary>
		private void SetMinMax(uint hid, uint value, bool minValue) {
			foreach (Base node in this) {
				ControlMouseAxis control;
				control = node as ControlMouseAxis;
				if (control != null) {
					if (hid == control.Hid) {
						EnvelopeSensitivity sensitivity;
						sensitivity = control.FindChild(EnvelopeSensitivity.StaticTag) as EnvelopeSensitivity;
						if (sensitivity != null) {
							if (minValue) {
								sensitivity.Min = value;
							} else {
								sensitivity.Max = value;
							}
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// The getter reads only the X axis and gives EnvelopeFallback when there is none. The
		/// setter writes every ControlMouseAxis child, whatever its Hid.
		/// </summary>
		public PersistEnvelopes.EnumEnvelopeType EnvelopeType {
			get {
				PersistEnvelopes.EnumEnvelopeType ret;
				ret = PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback;
				foreach (Base node in this) {
					ControlMouseAxis control;
					control = node as ControlMouseAxis;
					if (control != null) {
						if (control.Hid == 65584u) {
							ret = control.EnvelopeType;
							break;
						}
					}
				}
				return ret;
			}
			set {
				foreach (Base node in this) {
					ControlMouseAxis control;
					control = node as ControlMouseAxis;
					if (control != null) {
						control.EnvelopeType = value;
					}
				}
			}
		}

		#endregion	

		#region Attributes
		/// <summary>
		/// Starts at 1. Nothing in this class persists or range-checks it.
		/// </summary>
		private int m_middleHandlePosition = 1;
		#endregion
	}
}
