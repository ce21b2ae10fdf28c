using System;
using System.Collections.Generic;

namespace BraveRia.Schema.SD
{
	/// <summary>
	/// Summary description for ShiftList.
	/// </summary>

	public class ShiftList: SchemaBase
	{
		private static string s_tag = "shifts";
		public static string StaticTag { get {return s_tag;} }
		public override string Tag { get {return s_tag;} }

        List<uint> m_shiftButtonHids = new List<uint>();

		public ShiftList(Base parent) :
			base(parent)
		{
		}

		public static ShiftList CreateNode(Base parent)
		{
			return new ShiftList(parent);
		}

        /// <summary>
        /// This ensures the node is saved when there are children nodes tagged to be saved.
        /// </summary>
        protected override bool DontSaveIfNoChildrenMarkedAsSave
		{
			get { return true;}
		}

        /// <summary>
        /// Follows the fallback chain of shift to the first control with this hid whose role is not
        /// fallback. Returns null when the control is not role-fallback or no such control exists.
        /// </summary>
        public ControlProgrammable RoleFallbackControl(Shift shift, ControlProgrammable control)
        {
			if (null == shift)
			{
				throw new ArgumentNullException("shift");
			}

			if (null == control)
			{
				return null;
			}

			if (PersistRole.EnumRoleType.RoleFallback != control.RoleType)
			{
				return null;
			}

			// The visited list starts with Guid.Empty and the shift itself. That stops the walk at
			// an empty fallback and at a cycle back to the start, for example A->B->A.
			List<Guid> list = new List<Guid>();
			list.Add(Guid.Empty);
			list.Add(shift.Guid);
			return RoleFallbackControl(FindShift(shift.Fallback), control.Hid, list);
        }

		private ControlProgrammable RoleFallbackControl(Shift shift, uint hid, List<Guid> list)
		{
			if (null == shift ||
				list.Contains(shift.Guid))
			{
				return null;
			}

			// A control still set to fallback, or a missing control, sends the search on to the
			// next shift in the chain.
			ControlProgrammable result = ControlProgrammable.FindProgrammableControl(hid, shift);

			// Found?
			if (null != result &&
				PersistRole.EnumRoleType.RoleFallback != result.RoleType)
			{
				return result;
			}

			// PREP-RECURSE
			list.Add(shift.Guid);

			// RECURSE
			return RoleFallbackControl(FindShift(shift.Fallback), hid, list);

		}

        public ShiftCommand RoleFallbackShiftCommand(Shift shift)
        {
			if (null == shift)
			{
				throw new ArgumentNullException("shift");
			}

			// A shift that has its own ShiftCommand returns null rather than the command; only
			// shifts without one inherit through the chain.
			if (null != shift.FindChild(ShiftCommand.StaticTag) as ShiftCommand)
			{
				return null;
			}

            List<Guid> list = new List<Guid>();
            list.Add(Guid.Empty);
            list.Add(shift.Guid);
            return RoleFallbackShiftCommand(FindShift(shift.Fallback), list);
        }

        private ShiftCommand RoleFallbackShiftCommand(Shift shift, List<Guid> list)
        {
            if (null == shift ||
                list.Contains(shift.Guid))
            {
                return null;
            }

            ShiftCommand result = shift.FindChild(ShiftCommand.StaticTag) as ShiftCommand;

            // Found?
            if (null != result)
            {
                return result;
            }

            // PREP-RECURSE
            list.Add(shift.Guid);

            // RECURSE
            return RoleFallbackShiftCommand(FindShift(shift.Fallback), list);

        }

        /// <summary>
        /// Same chain walk as the role search, but keyed on envelope type instead of role type.
        /// </summary>
        public ControlProgrammable EnvelopeFallbackControl(Shift shift, ControlProgrammable control)
        {
            if (null == shift)
            {
                throw new ArgumentNullException("shift");
            }

            if (null == control)
            {
                return null;
            }

            if (PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback != control.EnvelopeType)
            {
                return null;
            }

            List<Guid> list = new List<Guid>();
            list.Add(Guid.Empty);
            list.Add(shift.Guid);
            return EnvelopeFallbackControl(FindShift(shift.Fallback), control.Hid, list);
        }

        private ControlProgrammable EnvelopeFallbackControl(Shift shift, uint hid, List<Guid> list)
        {
            if (null == shift ||
                list.Contains(shift.Guid))
            {
                return null;
            }

            ControlProgrammable result = ControlProgrammable.FindProgrammableControl(hid, shift);

            // Found?
            if (null != result &&
                PersistEnvelopes.EnumEnvelopeType.EnvelopeFallback != result.EnvelopeType)
            {
                return result;
            }

            // PREP-RECURSE
            list.Add(shift.Guid);

            // RECURSE
            return EnvelopeFallbackControl(FindShift(shift.Fallback), hid, list);

        }

        /// <summary>
        /// Repoints shifts that fall back to the removed one onto its own fallback before detaching
        /// it. Example: with C-&gt;B-&gt;A, removing B leaves C-&gt;A. A self-referencing fallback
        /// becomes Guid.Empty.
        /// </summary>
        public void RemoveShift(Shift shift)
        {
            if (null != shift)
            {
                Guid shiftToRemoveGuid = shift.Guid;
                Guid shiftToRemoveFallback = shift.Fallback;

                // if we're trying to remove a shift,
                // we need to reset so that any shifts below it fall back to its parent.
                // not fall back to a non-existant shift because you're removed it

                // in most cases this needs to be the grandparent
                // but this will be set to empty if the shift to removes parent is also empty

                // it will only found be used if we're reseting shifts up above
                if (shiftToRemoveFallback == shiftToRemoveGuid)
                {
                    shiftToRemoveFallback = Guid.Empty;
                }

                foreach (Base node in this)
                {
                    Shift otherShift = node as Shift;
                    if ((null != otherShift) &&
                        (shift != otherShift) &&
                        (otherShift.Fallback == shiftToRemoveGuid))
                    {
                        otherShift.Fallback = shiftToRemoveFallback;
                    }
                }
                shift.Parent = null;
            }
        }

        /// <summary>
        /// Only direct children are checked; the first match wins. Returns null when none matches,
        /// including Guid.Empty unless a shift has an empty guid.
        /// </summary>
        public Shift FindShift(Guid guid)
        {
            Shift result = null;
            foreach (Base node in this)
            {
                Shift otherShift = node as Shift;
                if ((null != otherShift) &&
                    (otherShift.Guid == guid))
                {
                    result = otherShift;
                    break;
                }
            }
            return result;
        }

        public Shift FindFallback(Shift shift)
        {
            Shift result = null;
            // Throws NullReferenceException on a null shift; a self or empty fallback returns
            // null.
            Guid guidFallback = shift.Fallback;
            if (guidFallback != shift.Guid &&
                guidFallback != Guid.Empty)
            {
                result = FindShift(guidFallback);
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the cached hid set from every shift's selection set. Call it after shifts
        /// change, because IsShiftButton reads only this cache. Duplicate hids are stored once.
        /// </summary>
        public void UpdateShiftButtonList()
        {
            m_shiftButtonHids.Clear();
            foreach (Base node in this)
            {
                Shift shift = node as Shift;
                if (null != shift)
                {
                    // We're looking for selectionSet because we wont a non linked ButtonCombo or no ButtonCombo
                    // If it links to an existing BC, it's not a pure shift button, and may cause SAC-10247
                    foreach (Base layerNode in shift)
                    {
                        SelectionSet selectionSet = layerNode as SelectionSet;

                        if (null != selectionSet)
                        {
                            foreach (Base child in selectionSet)
                            {
                                ButtonCombo buttonCombo = child as ButtonCombo;
                                if (null != buttonCombo)
                                {
                                    foreach (Base button in buttonCombo)
                                    {
                                        ButtonHid buttonHid = button as ButtonHid;
                                        if (null != buttonHid && !m_shiftButtonHids.Contains(buttonHid.Value))
                                            m_shiftButtonHids.Add(buttonHid.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check if the hid is a shift button.
        /// A ShiftButton is on a Shift ButtonCombo that does not link to an existing ButtonCombo on the device layer.
        /// Linked shift buttons are for instance trim-center, and other buttons reported as something
        /// else. It's less simple if we are considering rotary buttons. They are normally to be
        /// used as normal buttons, (Maps like Buttons are GamingGear buttons) not as shifters.
        /// </summary>
        /// <param name="hid"> The HID ID </param>
        /// <returns> True if it is a shift button.</returns>
        public bool IsShiftButton(uint hid)
        {
            return m_shiftButtonHids.Contains(hid);
        }

        /// <summary>
        /// When the shift is unshifted, finds another shift that is unshifted too.
        /// </summary>
        /// <param name="shift"> The shift to check </param>
        /// <returns> The clashing shift, or null.</returns>
		public Shift ClashesWithUnshifted(Shift shift)
		{
			if (null == shift)
			{
				throw new ArgumentNullException("shift");
			}

			// Only one shift may be unshifted; the first other unshifted shift is reported.
			if (shift.Unshifted())
			{
				foreach (Base searchNode in this)
				{
					Shift searchShift = searchNode as Shift;
					if ((null != searchShift) &&
						(shift != searchShift) &&
						searchShift.Unshifted())
					{
						return searchShift;
					}
				}
			}
			return null;
		}

		public Shift ClashesWithSelectionSet(Shift shift)
		{
			if (null == shift)
			{
				throw new ArgumentNullException("shift");
			}

			Shift result = ClashesWithUnshifted(shift);
			if (null != result)
			{
				return result;
			}

			// A shift with no selection set is checked only for the unshifted clash.
			SelectionSet selectionSet = shift.FindChild(SelectionSet.StaticTag) as SelectionSet;
			if (null != selectionSet)
			{
				// want to see if this shift matches an existing grouping
				// will always match itself so skip testing against it
				foreach (Base layerNode in this)
				{
					result = layerNode as Shift;
					if (null != result &&
						result != shift)
					{
						SelectionSet selectionSetIter = result.FindChild(SelectionSet.StaticTag) as SelectionSet;
						if (null != selectionSetIter &&
							HasClash(selectionSet, selectionSetIter))
						{
							return result;
						}
					}
				}
			}

			return null;
		}

        /// <summary>
        /// Updates the fallback end points of every programmable control in each shift.
        /// </summary>
        /// <param name="shiftList">The shift list</param>
		public static void UpdateFallbacks(ShiftList shiftList)
		{
			foreach (Base childNode in shiftList)
			{
				Shift shift = childNode as Shift;
				if (null != shift)
				{
                    // update fallback references for controls
					foreach (NodeControl nodeControl in shift.Controls)
					{
						ControlProgrammable controlProgrammable = nodeControl as ControlProgrammable;
						if (null != controlProgrammable)
						{
							// Each control index gets three endpoints, one per fallback kind, each
							// walked separately. Controls is assumed to align by Template.Index
							// across all shifts.
							controlProgrammable.RoleFallbackEndPoint = FallbackEndpoint(shiftList, shift, controlProgrammable.Template.Index, new ControlProgrammable.IsFallingBackDelegate(ControlProgrammable.RoleFallback));
							controlProgrammable.EnvelopeFallbackEndPoint = FallbackEndpoint(shiftList, shift, controlProgrammable.Template.Index, new ControlProgrammable.IsFallingBackDelegate(ControlProgrammable.EnvelopeFallback));
							controlProgrammable.MappingFallbackEndPoint = FallbackEndpoint(shiftList, shift, controlProgrammable.Template.Index, new ControlProgrammable.IsFallingBackDelegate(ControlProgrammable.MappingFallback));
						}
					}
				}
			}
		}

		/// <summary>
		/// Climb up the shift tree to find the geuine control that does not have fallback.
		/// </summary>
		/// <param name="shiftList">The shift list</param>
		/// <param name="shift">Shift</param>
		/// <param name="index">Control Index</param>
		/// <param name="isFallingBack">Falling back Delegate</param>
		/// <returns>ControlProgrammable</returns>
		public static ControlProgrammable FallbackEndpoint(ShiftList shiftList, Shift shift, int index, ControlProgrammable.IsFallingBackDelegate isFallingBack)
		{
			Guid guid = shift.Guid;
			ControlProgrammable result = null;
			List<Guid> visited = new List<Guid>();
			while (Guid.Empty != guid)
			{

				Shift shiftFoundForGuid = shiftList.FindShift(guid);

                if (null == shiftFoundForGuid)
					break;

				// ArrayList indexing throws when a shift has fewer controls than index.
				ControlProgrammable controlProgrammable = shiftFoundForGuid.Controls[index] as ControlProgrammable;
				if (null == controlProgrammable)
					break;

				// A falling-back control in a shift with no real fallback ends the walk at that
				// control.
				if (isFallingBack(controlProgrammable) && shiftFoundForGuid.GotFallback)
				{
					guid = shiftFoundForGuid.Fallback;
				}
				else
				{
					result = controlProgrammable;
					guid = Guid.Empty;
				}

				// Stop on a fallback cycle
				if (visited.Contains(guid))
				{
					guid = Guid.Empty;
				}
				visited.Add(shiftFoundForGuid.Guid);
			}

			return result;
		}


		private static bool HasClash(SelectionSet selectionSet, SelectionSet selectionOther)
		{
            // foreach button combo in the selection set
			foreach (Base selectionSetChildNode in selectionSet)
			{
				ButtonCombo buttonComboThis = selectionSetChildNode as ButtonCombo;
				if (null != buttonComboThis)
				{
                    // dig into each other set child
					foreach (Base selectionSetOtherChildNode in selectionOther)
					{
                        ButtonCombo buttonComboOther = selectionSetOtherChildNode as ButtonCombo;
                        if(null != buttonComboOther && HasClash(buttonComboThis, buttonComboOther))
                        {
                            return true;
                        }
					}
				}
			}

            // none of our selectsetchildren had a clash
			return false;
		}

        /// <summary>
        /// Checks to see if the lhs clashes with the rhs, in both directions
        /// (If the sets are disjoint we may merge)
        /// </summary>
        /// <param name="lhs">First Buttoncombo</param>
        /// <param name="rhs">Second Buttoncombo</param>
        /// <returns>True if there is a clash</returns>
		private static bool HasClash(ButtonCombo lhs, ButtonCombo rhs)
		{
			// Two combos clash only when they hold the same set of hid values, such as {3,5} and
			// {5,3}. A subset like {3} versus {3,5} does not clash, and two combos with no
			// ButtonHid always do.
			return AllLhsInRhs(lhs, rhs) && AllLhsInRhs(rhs, lhs);
		}

        /// <summary>
        /// Compare that each item in lhs is present in rhs
        /// </summary>
        /// <param name="lhs">The source to search</param>
        /// <param name="rhs">The source to search against</param>
        /// <returns>True if each item in lhs is present in rhs</returns>
		private static bool AllLhsInRhs(ButtonCombo lhs, ButtonCombo rhs)
		{
            // for each hidlhs in buttonComboThis
			foreach (Base comboNode in lhs)
			{
				ButtonHid buttonLHS = comboNode as ButtonHid;
				if (null != buttonLHS)
				{
					// See if thsi hid is in ButtonComboOther
					bool foundThisHIDInOthers = false;

                    // dig into each other combo for the same hid
					foreach (Base comboOtherNode in rhs)
					{
						ButtonHid buttonRHS = comboOtherNode as ButtonHid;
						if (null != buttonRHS && buttonLHS.Value == buttonRHS.Value)
						{
							foundThisHIDInOthers = true;
							break;
						}
					}

					// Quit if we didnt find 1 hid
					if (false == foundThisHIDInOthers)
					{
						return false;
					}
				}
			}

			return true;
		}

    }
}
