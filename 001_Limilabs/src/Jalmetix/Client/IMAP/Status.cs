/*
 * Holds five mailbox counters as plain long values that can be read and set. Nothing here fills or
 * checks them, so each one is zero until a caller assigns it.
 */
namespace Limilabs.Client.IMAP
{
  public class Status
  {
    private long _messageCount;
    private long _unseen;
    private long _recent;
    private long _uidNext;
    private long _uidValidity;

    public Status()
    {
    }

    public long MessageCount
    {
      get { return _messageCount; }
      set { _messageCount = value; }
    }

    public long Unseen
    {
      get { return _unseen; }
      set { _unseen = value; }
    }

    public long Recent
    {
      get { return _recent; }
      set { _recent = value; }
    }

    public long UIDNext
    {
      get { return _uidNext; }
      set { _uidNext = value; }
    }

    public long UIDValidity
    {
      get { return _uidValidity; }
      set { _uidValidity = value; }
    }
  }
}
