/*
 * Records card events as turn-numbered strings in a list, marking a played card with '+', a
 * discard with '-' and a coup fourre with '!'. ToString prints them one per line as turn:message.
 */
namespace MilleBornes {
	using System;
	using System.Collections;
	using System.Text;

    public class HistoryEvent {
		private int turn;
		private string msg;

		public HistoryEvent(int turn, string msg) {
			this.turn = turn;
			this.msg = msg;
		}

		public int Turn {
			get { return turn; }
		}

		public string Msg {
			get { return msg; }
		}

		public override string ToString() {
			return turn + ":" + msg;
		}
	}

	public class MoveHistory : ArrayList {
		/// <summary>
		/// Hides the ArrayList indexer with a read-only typed one; an element that is not a
		/// HistoryEvent makes the cast throw.
		/// </summary>
		public new HistoryEvent this[int i] {
			get { return (HistoryEvent)base[i]; }
		}

		public void eventDecide(int turn, Card c) {
			// A null card adds no event.
			if( c != null )
				this.Add( new HistoryEvent( turn, "+" + c.Type ) );
		}

		public void eventDiscard(int turn, Card c) {
			if( c != null )
				this.Add( new HistoryEvent( turn, "-" + c.Type ) );
		}
		public void eventCoupFourre(int turn, Card c) {
			if( c != null )
				this.Add( new HistoryEvent( turn, "!" + c.Type ) );
		}
		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			
			foreach( HistoryEvent he in this ) {
				sb.Append(he.ToString()).Append("\r\n");
			}
			
			return sb.ToString();
		}
	}
}
