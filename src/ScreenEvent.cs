/*
 * Models one screen event that a presentation either raises or listens for, and converts it
 * between an XML element and an object. SetProperties reads an element whose name is the direction
 * and whose attributes hold the type, the target id, sequence numbers, value, actions and the
 * local flag. WriteToXML writes the same shape back, so the two methods round-trip the fields they
 * both handle. The static conversion pairs map each enum to its XML word: input is compared
 * case-insensitively, and anything unrecognised becomes Unknown or an empty string. isMatch
 * compares two events field by field, and CopyTo copies one event into another instance.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Xml;

namespace Ralvanex.NextScreen {
	[Serializable()]
	public class ScreenEvent {
		/// <summary>
		/// Raise and Listen are the element names in XML; Unknown marks an element name that
		/// matched neither, and SetProperties then fails.
		/// </summary>
		public enum Directions {
			Raise,
			Listen,
			Unknown,
		}
		/// <summary>
		/// Unknown is the default, and WriteToXML writes nothing for an event whose type is still
		/// Unknown.
		/// </summary>
		public enum EventTypes {
			Started,
			Finished,
			Timeout,
			Clicked,
			Ignore,
			Unknown,
		}
		/// <summary>
		/// Only StringToEventAction produces these values; ActionList keeps the raw strings, not
		/// EventActions.
		/// </summary>
		public enum EventActions {
			Unknown,
			Start,
			Pause,
			Finish,
			GotoNext,
			GotoSeq,
			Hide,
			Show,
			Repeat,
			Wait,
		}

		/// <summary>
		/// Element names for the two directions; on read they are compared ignoring case.
		/// </summary>
		public const string Direction_Raise = "raise";
		public const string Direction_Listen = "listen";

		public const string EventType_Started = "started";
		public const string EventType_Finished = "finished";
		public const string EventType_Timeout = "timeout";
		public const string EventType_Clicked = "clicked";
		public const string EventType_Ignore = "ignore";

		public const string EventAction_Start = "start";
		public const string EventAction_Pause = "pause";
		public const string EventAction_Finish = "finish";
		public const string EventAction_GotoNext = "gotoNext";
		/// <summary>
		/// GotoSeq is written as "goto", which is different from "gotoNext"; whole strings are
		/// compared, so one never matches the other.
		/// </summary>
		public const string EventAction_GotoSeq = "goto";
		public const string EventAction_Hide = "hide";
		public const string EventAction_Show = "show";
		public const string EventAction_Repeat = "repeat";
		public const string EventAction_Wait = "wait";

		/// <summary>
		/// Attribute names: on read they are matched ignoring case, on write they are emitted
		/// exactly as spelled here.
		/// </summary>
		public const string Attr_Type = "type";
		public const string Attr_Seq = "seq";
		public const string Attr_Value = "value";
		public const string Attr_Local = "local";
		public const string Attr_Id = "id";
		public const string Attr_Action = "action";

		/// <summary>
		/// Second part of the id attribute, after '#'; 0 means there is none, and the part is then
		/// left out on write.
		/// </summary>
		private int _screenSequenceNumber = 0;

		/// <summary>
		/// Case-insensitive: "RAISE" gives Raise, while null or any other text gives Unknown.
		/// </summary>
		public static Directions StringToDirection(string name) {
			if (String.Compare(name, Direction_Raise, true) == 0) {
				return Directions.Raise;
			} else if (String.Compare(name, Direction_Listen, true) == 0) {
				return Directions.Listen;
			}
			return Directions.Unknown;
		}
		/// <summary>
		/// Inverse of StringToDirection; Unknown maps to an empty string.
		/// </summary>
		public static string DirectionToString(Directions direction) {
			switch (direction) {
				case Directions.Raise:
					return Direction_Raise;
				case Directions.Listen:
					return Direction_Listen;
				default:
					return "";
			}
		}
		/// <summary>
		/// Same scheme for the type attribute, e.g. "Clicked" gives Clicked.
		/// </summary>
		public static EventTypes StringToEventType(string name) {
			if (string.Compare(name, EventType_Started, true) == 0) {
				return EventTypes.Started;
			} else if (string.Compare(name, EventType_Finished, true) == 0) {
				return EventTypes.Finished;
			} else if (string.Compare(name, EventType_Timeout, true) == 0) {
				return EventTypes.Timeout;
			} else if (string.Compare(name, EventType_Clicked, true) == 0) {
				return EventTypes.Clicked;
			} else if (string.Compare(name, EventType_Ignore, true) == 0) {
				return EventTypes.Ignore;
			}
			return EventTypes.Unknown;
		}
		public static string EventTypeToString(ScreenEvent.EventTypes eventType) {
			switch (eventType) {
				case EventTypes.Clicked:
					return ScreenEvent.EventType_Clicked;
				case EventTypes.Finished:
					return ScreenEvent.EventType_Finished;
				case EventTypes.Started:
					return ScreenEvent.EventType_Started;
				case EventTypes.Timeout:
					return ScreenEvent.EventType_Timeout;
				case EventTypes.Ignore:
					return ScreenEvent.EventType_Ignore;
				default:
					return "";
			}
		}
		/// <summary>
		/// e.g. "GOTO" gives GotoSeq, and ActionToString turns that back into "goto", so a round
		/// trip normalises the case.
		/// </summary>
		public static EventActions StringToEventAction(string name) {
			if (string.Compare(name, EventAction_Finish, true) == 0) {
				return EventActions.Finish;
			} else if (string.Compare(name, EventAction_GotoNext, true) == 0) {
				return EventActions.GotoNext;
			} else if (string.Compare(name, EventAction_GotoSeq, true) == 0) {
				return EventActions.GotoSeq;
			} else if (string.Compare(name, EventAction_Hide, true) == 0) {
				return EventActions.Hide;
			} else if (string.Compare(name, EventAction_Pause, true) == 0) {
				return EventActions.Pause;
			} else if (string.Compare(name, EventAction_Repeat, true) == 0) {
				return EventActions.Repeat;
			} else if (string.Compare(name, EventAction_Show, true) == 0) {
				return EventActions.Show;
			} else if (string.Compare(name, EventAction_Start, true) == 0) {
				return EventActions.Start;
			} else if (string.Compare(name, EventAction_Wait, true) == 0) {
				return EventActions.Wait;
			}
			return EventActions.Unknown;
		}
		public static string ActionToString(EventActions action) {
			switch (action) {
				case EventActions.Finish:
					return ScreenEvent.EventAction_Finish;
				case EventActions.GotoNext:
					return ScreenEvent.EventAction_GotoNext;
				case EventActions.GotoSeq:
					return ScreenEvent.EventAction_GotoSeq;
				case EventActions.Hide:
					return ScreenEvent.EventAction_Hide;
				case EventActions.Pause:
					return ScreenEvent.EventAction_Pause;
				case EventActions.Repeat:
					return ScreenEvent.EventAction_Repeat;				
				case EventActions.Show:
					return ScreenEvent.EventAction_Show;					
				case EventActions.Start:
					return ScreenEvent.EventAction_Start;					
				case EventActions.Wait:
					return ScreenEvent.EventAction_Wait;					
				default:
					return "";
			}
		}

		private Directions _direction = Directions.Unknown;
		public Directions Direction {
			get { return _direction; }
			set { _direction = value; }
		}

		private EventTypes _eventType = EventTypes.Unknown;
		public EventTypes EventType {
			get { return _eventType; }
			set { _eventType = value; }
		}

		/// <summary>
		/// -2 means no id; WriteToXML writes the id only for values above -2, so -1 is still
		/// written.
		/// </summary>
		private int _screenId = -2;
		public int ScreenId {
			get { return _screenId; }
			set { _screenId = value; }
		}

		public int ScreenSequenceNumber {
			get { return _screenSequenceNumber; }
			set { _screenSequenceNumber = value; }
		}

		/// <summary>
		/// SetProperties appends to this list and never clears it, so only a fresh instance starts
		/// empty; the setter replaces the list object itself.
		/// </summary>
		private List<int> _seqNumList = new List<int>();
		public List<int> SeqNumList {
			get { return _seqNumList; }
			set { _seqNumList = value; }
		}

		/// <summary>
		/// Raw entries split from the action attribute, kept in the order they appear.
		/// </summary>
		private List<string> _actionList = new List<string>();
		public List<string> ActionList {
			get { return _actionList; }
			set { _actionList = value; }
		}

		private string _valueString = string.Empty;
		public string ValueString {
			get { return _valueString; }
			set { _valueString = value; }
		}

		private bool _local = false;
		public bool Local {
			get { return _local; }
			set { _local = value; }
		}

		/// <summary>
		/// Fills the existing target: its two lists are cleared and refilled element by element, so
		/// the target keeps its own list objects and later changes to this instance's lists do not
		/// reach it. The ref argument is never reassigned.
		/// </summary>
		public void CopyTo(ref ScreenEvent se) {

			se._actionList.Clear();
			foreach (string s in this._actionList) {
				se.ActionList.Add(s);
			}
			se.Direction = this._direction;
			se.EventType = this._eventType;
			se.ScreenId = this._screenId;
			se.ScreenSequenceNumber = this._screenSequenceNumber;
			se.SeqNumList.Clear();
			foreach (int i in this._seqNumList) {
				se.SeqNumList.Add(i);
			}
			se.ValueString = this._valueString;
			se.Local = this._local;
		}

		/// <summary>
		/// イベントがこのインスタンスと一致するか判定する。
		/// </summary>
		/// <param name="se"></param>
		/// <returns></returns>
		public bool isMatch(ScreenEvent se) {

			// The scalar fields must be equal, with ValueString compared ignoring case; Local is
			// not part of the comparison.
			if (se.Direction != this._direction) {

				return false;
			}
			if (se.EventType != this._eventType) {

				return false;
			}
			if (se.ScreenId != this._screenId) {

				return false;
			}
			if (se.ScreenSequenceNumber != this._screenSequenceNumber) {

				return false;
			}
			if (string.Compare(se.ValueString, this._valueString, true) != 0) {

				return false;
			}

			//seqnumの突合せ
			if (se.SeqNumList.Count != this._seqNumList.Count) {

				return false;
			}

			// Each of this instance's sequence numbers must appear somewhere in se's list; because
			// the counts are equal, [1,2] matches [2,1] and order does not matter.
			int count = 0;
			foreach (int i in this._seqNumList) {

				if (se.SeqNumList.Contains(i)) {

					count++;
				}
			}

			if (count != this._seqNumList.Count) {

				return false;
			}

			// 個数チェック
			if (se.ActionList.Count != this._actionList.Count) {
				return false;
			}

			count = 0;

			// The keys are indices in se.ActionList that are already paired with an action, so
			// each entry there is used at most once; e.g. this [start, start] against se [start,
			// wait] pairs only one start, and the match fails.
			Dictionary<int, bool> pairedIndexes = new Dictionary<int, bool>();

			foreach (string actionEvent in this._actionList) {

				for (int i = 0; i < se.ActionList.Count; i++) {

					//まだ使われてない要素があったら
					if (!pairedIndexes.ContainsKey(i)) {
						// 比較対象を取得
						string matchingEvent = se.ActionList[i];

						//一致してたらフラグ立てます
						if (String.Compare(actionEvent, matchingEvent, true) == 0) {
							pairedIndexes.Add(i, true);
							break;
						}
					}
				}
			}

			// 分母と合ってたらマッチしてる
			if (pairedIndexes.Count != this._actionList.Count) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Expects nav to be on the event element, whose local name gives the direction. Returns
		/// false for an unknown name or for an element without attributes, and by then the
		/// direction is already set. Attributes it does not know are ignored.
		/// </summary>
		public bool SetProperties(XPathNavigator nav) {
			this._direction = StringToDirection(nav.LocalName);
			if (_direction == Directions.Unknown) {
				return false;
			}
			if (!nav.HasAttributes) {
				return false;
			}
			if (!nav.MoveToFirstAttribute()) {
				return false;
			}

			do {
				if (String.Compare(nav.LocalName, ScreenEvent.Attr_Type, true) == 0) {

					_eventType = StringToEventType(nav.Value);

				} else if (String.Compare(nav.LocalName, ScreenEvent.Attr_Id, true) == 0) {

					// The id has the form "screenId#sequence": "12#3" gives ScreenId 12 and
					// sequence 3, "12" sets only the id, and a non-numeric first part leaves both
					// unchanged.
					string[] parts = nav.Value.Split('#');

					int i;
					if (parts.Length >= 1 && int.TryParse(parts[0], out i)) {

						_screenId = i;

						if (parts.Length >= 2 && int.TryParse(parts[1], out i)) {

							_screenSequenceNumber = i;
						}
					}
				} else if (String.Compare(nav.LocalName, ScreenEvent.Attr_Seq, true) == 0) {

					// Entries that do not parse are skipped: "1,x,3" adds 1 and 3.
					string[] parts = nav.Value.Split(',');

					int i;
					foreach (string str in parts) {

						if (int.TryParse(str, out i)) {
							_seqNumList.Add(i);
						}
					}

				} else if (String.Compare(nav.LocalName, ScreenEvent.Attr_Local, true) == 0) {

					// Only "true", in any case, sets Local; any other value clears it.
					if (String.Compare(nav.Value, "true", true) == 0) {
						this._local = true;
					} else {
						this._local = false;
					}
				} else if (String.Compare(nav.LocalName, ScreenEvent.Attr_Value, true) == 0) {

					this._valueString = nav.Value;

				} else if (String.Compare(nav.LocalName, ScreenEvent.Attr_Action, true) == 0) {

					// Split keeps empty entries, so "start;;wait" adds an empty string between the
					// two actions.
					string[] parts = nav.Value.Split(';');
					foreach (string str in parts) {

						_actionList.Add(str);
					}
				}
			} while (nav.MoveToNextAttribute());

			// Moves the navigator from the attributes back to the element, so the caller continues
			// from the node it passed in.
			nav.MoveToParent();
			return true;
		}

		/// <summary>
		/// Writes one element named by the direction. The type attribute is always present, and the
		/// other attributes appear only when they hold data.
		/// </summary>
		public void WriteToXML(XmlTextWriter xml) {

			if (_eventType == EventTypes.Unknown) {
				return;
			}

			xml.WriteStartElement(ScreenEvent.DirectionToString(_direction));

			xml.WriteAttributeString(ScreenEvent.Attr_Type, ScreenEvent.EventTypeToString(_eventType));

			// e.g. ScreenId 12 with sequence 3 writes "12#3", and with sequence 0 writes "12".
			if (_screenId > -2) {

				string attrId = _screenId.ToString();
				if (this._screenSequenceNumber > 0) {

					attrId += "#" + _screenSequenceNumber.ToString();
				}
				xml.WriteAttributeString(ScreenEvent.Attr_Id, attrId);
			}

			if (_seqNumList.Count > 0) {

				// Joins the numbers with commas and trims the trailing one: [1, 3] gives "1,3".
				string seqValue = String.Empty;
				foreach (int seqNum in _seqNumList) {

					seqValue += seqNum.ToString();
					seqValue += ",";
				}
				seqValue = seqValue.TrimEnd(new char[]{','});
				if (seqValue != string.Empty) {

					xml.WriteAttributeString(ScreenEvent.Attr_Seq, seqValue);
				}
			}

			if (_valueString.Length > 0) {

				xml.WriteAttributeString(ScreenEvent.Attr_Value, _valueString);
			}

			if (_actionList.Count > 0) {

				// Same joining with ';'. TrimEnd removes every trailing ';', so trailing empty
				// actions disappear: [start, ""] gives "start".
				string action = string.Empty;
				foreach (string str in _actionList) {

					action += str;
					action += ";";
				}

				action = action.TrimEnd(new char[] { ';' });

				if (action != string.Empty) {

					xml.WriteAttributeString(ScreenEvent.Attr_Action, action);
				}

			}

			// Written only when true, as "true", which is the value SetProperties accepts; a
			// missing attribute reads back as false.
			if (_local) {

				xml.WriteAttributeString(ScreenEvent.Attr_Local, _local.ToString().ToLower());

			}

			xml.WriteEndElement();
		}
	}
}
