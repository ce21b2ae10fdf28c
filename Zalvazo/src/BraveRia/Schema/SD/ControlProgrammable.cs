/*
 * Abstract base for controls that carry a role, a mapping and an envelope setting, each held and
 * persisted by its own attribute object. When a setting is at its fallback value and Template is
 * non-null, the matching Programming property resolves to an end point control stored through the
 * FallbackEndPoint setter. Commands are kept in Bands and Band children keyed by band value. A
 * static search finds the programmable control for a Hid in a tree.
 */
using System;

namespace BraveRia.Schema.SD { 

	public abstract class ControlProgrammable : NodeControl {
		/// <summary>
		/// Predicate that Fallback uses to test whether a setting is at its fallback value.
		/// RoleFallback, EnvelopeFallback and MappingFallback are the three supplied here.
		/// </summary>
		public delegate bool IsFallingBackDelegate(ControlProgrammable control);

		#region Construction
		protected ControlProgrammable(Base parent) : base(parent) {
		}
		#endregion

		#region Fallback

        /// <summary>
        /// Raw targets set through the FallbackEndPoint setters. The matching getters return the
        /// value resolved by Fallback, not these fields.
        /// </summary>
        ControlProgrammable m_RoleFallbackEndPoint;
        ControlProgrammable m_EnvelopeFallbackEndPoint;
        ControlProgrammable m_MappingFallbackEndPoint;

		public static bool RoleFallback(ControlProgrammable control) {
			return control.RoleType == PersistRole.EnumRoleType.RoleFallback;
		}
        public static bool EnvelopeFallback(ControlProgrammable control) { 
			return control.EnvelopeType == PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback;
		}

        public static bool MappingFallback(ControlProgrammable control) {
			return control.MappingType == PersistMappings.EnumMappingType.MappingFallback;
		}
		
		/// <summary>
		/// Returns the matching end point when FallingBack says so and a Template exists, otherwise
		/// this control, or null when AllowNull is set.
		/// </summary>
		ControlProgrammable Fallback(IsFallingBackDelegate FallingBack, bool AllowNull) {
			ControlProgrammable ret;

			ret = AllowNull ? null : this;

			if (Template == null) {
				return ret;
			}
			
			// Each kind of fallback reads its own end point.
			ControlProgrammable endPoint = m_RoleFallbackEndPoint;
			// Delegate equality compares target and method, so a freshly converted
			// EnvelopeFallback equals the one passed in. Any predicate other than the envelope and
			// mapping ones reads the role end point.
			if (FallingBack == (IsFallingBackDelegate)EnvelopeFallback) {
				endPoint = m_EnvelopeFallbackEndPoint;
			} else if (FallingBack == (IsFallingBackDelegate)MappingFallback) {
				endPoint = m_MappingFallbackEndPoint;
			}
			// Example: RoleProgramming on a control whose RoleType is RoleFallback returns the
			// role end point when it is set. When the end point is unset, ret becomes null and the
			// check below returns this control.
			ret = FallingBack(this) ? endPoint : ret;
			
			if (ret == null) {
				if (AllowNull) {
					return ret;
				}
				return this;
			}
		
			return ret;
		}
		#endregion
				
		#region RoleFallback
		public ControlProgrammable RoleFallbackEndPoint {
			set { m_RoleFallbackEndPoint = value; }
			// With AllowNull true this gives null, not this control, when there is no Template,
			// the role is not at fallback, or no end point is stored.
			get { return Fallback(RoleFallback, true); }
		}

		public ControlProgrammable RoleProgramming {
			get { return Fallback(RoleFallback, false); }
		}
		#endregion
		
		#region EnvelopeFallback
		public ControlProgrammable EnvelopeFallbackEndPoint {
			set { m_EnvelopeFallbackEndPoint = value; }
			get { return Fallback(EnvelopeFallback, true); }
		}

		public ControlProgrammable EnvelopeProgramming {
			get { return Fallback(EnvelopeFallback, false); }
		}
		#endregion				
		
		#region MappingFallback
		
		public ControlProgrammable MappingFallbackEndPoint {
			set { m_MappingFallbackEndPoint = value; }
			get { return Fallback(MappingFallback, true); }
		}

		public ControlProgrammable MappingProgramming {
			get { return Fallback(MappingFallback, false); }
		}
		#endregion						

		#region Attributes
		PersistRole m_role = new PersistRole();
		public PersistRole.EnumRoleType RoleType {
			get { return m_role.RoleType; }
			set { m_role.RoleType = value; }
		}
		
		PersistMappings m_mapping = new PersistMappings();

		public PersistMappings.EnumMappingType MappingType {
			get { return m_mapping.MappingType; }
			set { m_mapping.MappingType = value; }
		}
		
		PersistEnvelopes m_envelope = new PersistEnvelopes();
		public PersistEnvelopes.EnumEnvelopeType EnvelopeType {
			get { return m_envelope.EnvelopeType; }
			set { m_envelope.EnvelopeType = value; }
		}
		
		protected override void Persist(IPersistAttributes stream, IMsgSink msgSink) {
			base.Persist(stream, msgSink);
			m_role.Persist(this, stream, msgSink);
			m_mapping.Persist(this, stream, msgSink);
			m_envelope.Persist(this, stream, msgSink);
		}
		#endregion

		#region Programable
		public override bool Programable {
			get { return true; }
		}
		#endregion

		#region Programmed
		public bool Programmed {
			get {
				if (PersistRole.EnumRoleType.RoleBands == RoleType) {
					return true;
				}
				return false;
			}
		}
		#endregion

		#region Save
		/// <summary>
		/// True only under an AssignmentList ancestor and when role, envelope and mapping are all
		/// at their fallback values.
		/// </summary>
		protected override bool DontSaveIfNoChildrenMarkedAsSave {
			get {
				return FindAncestor(AssignmentList.StaticTag) != null &&
					(int) RoleType == (int) PersistRole.EnumRoleType.RoleFallback &&
					(int) EnvelopeType == (int) PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback &&
					MappingType == PersistMappings.EnumMappingType.MappingFallback;
			}
		}
		#endregion

		#region Support Methods
		/// <summary>
		/// Returns the Command of the first Band whose Value equals bandValue, searching every
		/// Bands child in order. It gives Guid.Empty when the role is not RoleBands or no band
		/// matches.
		/// </summary>
		public virtual Guid Command(uint bandValue) {
			if (PersistRole.EnumRoleType.RoleBands == RoleType) {
				foreach (Base node in this) {
					Bands parent = node as Bands;
					if (parent != null) {
						foreach (Base node2 in parent) {
							Band band = node2 as Band;
							if (band != null) {
								if (bandValue == band.Value) {
									return band.Command;
								}
							}
						}
					}
				}
			}
			return Guid.Empty;
		}

		public virtual bool AssignCommand(uint bandValue, Command command, bool createBand, bool setRoleToBanded) {
			Bands bands = null;
			Band  band = null;
			
			// A Bands child is created and marked before the band search. A call with createBand
			// false can therefore still leave a new empty Bands node behind when it returns false.
			bands = Bands.FindBands(this);
			if (bands == null) {
				bands = Bands.CreateNode(this);
                bands.Save = true;
            }

			foreach (Base node in bands) {
				band = node as Band;
				if (band != null) {
					if (bandValue == band.Value) {
						break;
					}
				}
				// Reached only when the loop did not break. Without this reset, the last
				// mismatching Band would be treated as the match.
				band = null;
			}
			
			if (band == null) {
				if (createBand == false) {
					return false;
				}
				band = Band.CreateNode(bands);
				band.Value = bandValue;
                band.Save = true;
            }

			if (setRoleToBanded == true) {
				RoleType = PersistRole.EnumRoleType.RoleBands;
			}
			// The command and save flags are set even when command is null. For a null command,
			// only axis controls keep the band marked for saving.
			band.CommandNode = command;
			bands.Save = true;
            band.Save = true;
            if (null == command) {
                if (!(this is ControlAxis)) {
                    band.Save = false; // don't save a button band in controllist if no command specified
                }
            }
			return true;
		}

		/// <summary>
		/// If the node from FindHid is not programmable, each child subtree is searched in turn and
		/// the first programmable hit wins. A null from FindHid ends the search with null.
		/// </summary>
		public static ControlProgrammable FindProgrammableControl(uint hid, Base root) {
			BaseHid node;
			node = BaseHid.FindHid(hid, root);
			if (node is ControlProgrammable) {
				return node as ControlProgrammable;
			}
			if (node == null) {
				return null;
			}
			if(node.HasChildren) {
				foreach(Base bas in node) {
					node = FindProgrammableControl(hid, bas);
					if (node != null) {
						break;
					}
				}
			}
			
			return node as ControlProgrammable;
		}
		#endregion
	}
}
