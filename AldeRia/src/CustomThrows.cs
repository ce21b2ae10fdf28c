/*
 * Declares two serializable holders: one keeps a command Guid, the other a command Guid and a
 * UInt32 time. Both are set only in the constructor and exposed through read-only properties.
 */
namespace AldeRia
{
  using System;

  [Serializable]
  internal sealed class CycleClipboard
  {
    private Guid m_guid = Guid.Empty;

    public CycleClipboard(Guid command)
    {
      m_guid = command;
    }

    public Guid Command
    {
      get { return m_guid; }
    }
  }

  [Serializable]
  internal sealed class TemporalClipboard
  {
    private Guid m_guid = Guid.Empty;
    private UInt32 m_time = UInt32.MinValue;

    public TemporalClipboard(Guid command, UInt32 time)
    {
      m_guid = command;
      m_time = time;
    }

    public Guid Command
    {
      get { return m_guid; }
    }

    public UInt32 Time
    {
      get { return m_time; }
    }
  }
}
