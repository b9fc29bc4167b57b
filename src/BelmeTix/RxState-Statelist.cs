/*
 * Named-state machine in which RxStateList owns RxState objects in insertion order, in both a list
 * and a name table, and tracks which one is current. A Device timer started by Start calls Update
 * on each tick. Update first applies any pending state from Request or RequestNext, then runs the
 * current state's update delegate. Goto, Set and Next switch at once instead of waiting for a
 * tick. Each switch stamps the state's start time and adds a history entry when the name differs
 * from the last one. A busy flag blocks re-entry, and an exception in a state is reported and
 * shown before the timer is stopped.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;


namespace BelmeTix
{

	public class RxStateHistory
	{
		/// <summary>
		/// Seconds since midnight when the state was entered.
		/// </summary>
		float mTime;
		public RxState mState;

		public RxStateHistory ( float pTime , RxState pState )
		{

			mTime = pTime;
			mState = pState;
		}
		public RxStateHistory ( RxState pState )
		{

			// Uses the time of day, so the value starts again from 0 after midnight.
			mTime = (float) DateTime.Now.TimeOfDay.TotalSeconds;
			mState = pState;
		}

		public override string ToString ()
		{
			
			// Gives text such as "(3600.5): [0] Login", built from the time, the state's level and
			// its name.
			return "(" + mTime + "): [" + mState.mLevel+"] "+mState.mNameStr;
			
		}
	}

	public class RxStateList
	{

		/// <summary>
		/// Both the field and the mDegbugOnOff property use this storage. Update logs each tick
		/// only when this flag and the static mShowDebugFlag are both true.
		/// </summary>
		public bool _DebugOnOff = false;
		public bool mDegbugOnOff { get { return _DebugOnOff;}  set { _DebugOnOff = value;} }

		public static bool mShowDebugFlag  = true;

		/// <summary>
		/// Remains null until a Set, a Goto or an applied request, and Update returns -2 while it
		/// is null.
		/// </summary>
		RxState mState=null;

		public bool mStopFlag = false;
		bool _TimerStarted = false;

		public static int _StaticInternalID = 0;
		/// <summary>
		/// Each instance takes the next value of the static counter, in order of construction, and
		/// the value appears in Update's debug log.
		/// </summary>
		public int _InternalID = 0;

		public static float GetTime () { return (float)DateTime.Now.TimeOfDay.TotalSeconds; }

		/// <summary>
		/// A pending switch, applied at the start of the next Update and then cleared. A later
		/// Request replaces an earlier one that has not yet been applied.
		/// </summary>
		public RxState mRequestState;
		/// <summary>
		/// The state that Update ran last. OnGUI runs this state, which may differ from mState if a
		/// switch happened since.
		/// </summary>
		RxState mGUIState;
		Queue<RxStateHistory> mStateHistory = new Queue<RxStateHistory> ( );
		List<RxState> mStateList = new List<RxState> ( );
		/// <summary>
		/// Name lookup for Get(string), Goto and Request. Keys use the default comparer, so
		/// matching is case-sensitive.
		/// </summary>
		Dictionary<string , Object> mTable = new Dictionary<string , Object> ( );

		string mOriginStr ="unknown";
		/// <summary>
		/// Holds -1 until a state is set, or when the current state is not in mStateList.
		/// </summary>
		public int mStateIndex = -1;

		public bool mUpdateBusyFlag = false;

		public int XXXX_FatalExit_State ( RxState pState , float pTime )
		{
			return 0;
		}

		public bool StopFromThread()
		{
			// Returns true only when this call is the one that raised the stop flag.
			bool lChanged = !mStopFlag;
			Console.WriteLine ("StopFromThread:"+mStopFlag.ToString());
			mStopFlag = true;
			return lChanged;
		}

		public void FatalExit ( string pTitleStr , string pMessageStr)
		{
			Console.WriteLine ("FatalExit:"+mStopFlag.ToString()+":"  +pMessageStr);
			// Shows the message followed by the title for 2000. It does not stop the machine;
			// Update calls Stop separately.
			Acr.UserDialogs.UserDialogs.Instance.ShowError ( pMessageStr + pTitleStr, 2000);


		}

		public bool IsRunning ()
		{
			return _TimerStarted;
		}

		/// <summary>
		/// A second call while running keeps the first interval, and cancels a Stop that the timer
		/// has not seen yet.
		/// </summary>
		public void Start ( int pTimeOutMilliSecs )
		{
			if (_TimerStarted)
			{
				Console.WriteLine("RxStateList: Start : already started");
				mStopFlag = false;
				return;
			}
			_TimerStarted = true;

			Console.WriteLine ("mTimer.Start:"+mStopFlag.ToString()+":" + GetCurrentState());
			mStopFlag = false;

			// Device.StartTimer calls this callback on the main thread at each interval, and
			// returning false ends the timer. Stop is only seen on the next tick, so IsRunning
			// stays true until then.
			Device.StartTimer(TimeSpan.FromMilliseconds(pTimeOutMilliSecs), () =>
				{
					if ( mStopFlag )
					{
						// Both flags are cleared so that a later Start launches a new timer.
						_TimerStarted = false;
						mStopFlag = false;
						Console.WriteLine ("Stopping timer..");
						return false;
					}
					Update ( GetTime ());
					return true;
				}
			);

		}

		public void Stop ()
		{
			mStopFlag = true;
		}

		public RxStateList ( string pOriginStr )
		{
			mOriginStr = pOriginStr;
			mStateList.Clear ();
			_InternalID = _StaticInternalID++;
		}

		/// <summary>
		/// A duplicate name returns false and leaves the list unchanged. The new state gets level 0
		/// and no GUI delegate.
		/// </summary>
		public bool  Add ( string pNameStr , RxState.UpdateFunc pUpdateFunc )
		{

			if ( mTable.ContainsKey ( pNameStr ))
			{
				Console.WriteLine ("RxStateList: re-adding state :"+pNameStr);
				return false;
			}
			RxState lState = new RxState ( this , pNameStr , pUpdateFunc );
			mTable.Add ( pNameStr , lState );
			mStateList.Add ( lState );
			return true;
		}

		public bool  Add ( int pLevel , string pNameStr , RxState.UpdateFunc pUpdateFunc , RxState.OnGUIFunc pOnGUIFunc=null )
		{

			if ( mTable.ContainsKey ( pNameStr ))
			{
				Console.WriteLine ("RxStateList: re-adding state :"+pNameStr);
				return false;
			}
			// A missing GUI delegate is replaced with StateEmpty, so OnGUI returns 0 for such
			// states rather than the -1 that RxState returns with no delegate.
			RxState lState = 
				(pOnGUIFunc==null)? 
				new RxState ( this , pLevel , pNameStr , pUpdateFunc , StateEmpty): 
			    new RxState ( this , pLevel , pNameStr , pUpdateFunc, pOnGUIFunc);
			mTable.Add ( pNameStr , lState );
			mStateList.Add ( lState );
			return true;
		}

		public void Report ()
		{
			// Set calls this through AddHistory before mState changes, so it reports the state
			// being left.
			RxInsights.TrackTime ( mOriginStr+":"+GetCurrentState());
		}




		public void AddHistory ( float pTime , RxState pState )
		{
			Report ();

			// A null state adds no history entry.
			if (pState!=null)
			{
				bool lChanged = false;

				// The change test is against the newest entry, the state recorded last.
				if ( mStateHistory.Count > 0 )
				{
					// ToArray copies the whole queue just to reach its last element. Only non-null
					// entries are ever enqueued.
					RxStateHistory h = mStateHistory.ToArray () [ mStateHistory.Count - 1 ];
					if ( h != null )
						if ( h.mState.mNameStr != pState.mNameStr )
							lChanged = true;
						else {}
					else
						lChanged = true;
				}
				else
				{ 
					lChanged = true;
				}
				if ( lChanged )
				{
					RxStateHistory h = new RxStateHistory ( pTime  , pState );
					mStateHistory.Enqueue ( h );
					// TrimExcess only shrinks the queue's spare capacity; no entries are removed.
					mStateHistory.TrimExcess ();
				}
			}
		}
		public string GetCurrentState ()
		{
			if ( mState == null || string.IsNullOrEmpty (mState.mNameStr)  )
				return "Unknown state.";
			
			return mState.mNameStr;
		}

		public RxState Get ()
		{
			return mState;
		}

		public RxState activeState { get { return mState;} } 

		public RxState Get ( string pNameStr )
		{
			if ( mTable.ContainsKey ( pNameStr) )
			  	return (RxState) mTable[pNameStr];

			return null;
		}
		public RxState Get ( int pIndex )
		{
			if ( pIndex >= 0 && pIndex < mStateList.Count  )
			   return mStateList [ pIndex ];
			   
			return null;
		}
		public float GetProgress ( RxState pState )
		{  
			// Index divided by count. With 4 states, index 2 gives 0.5 and the last state gives
			// 0.75, so the result never reaches 1. An unknown state counts as 0, and an empty list
			// gives 0/0, which is NaN.
			float lIndex = GetIndex ( pState );
			if ( lIndex == -1 )
				lIndex = 0;
			return lIndex/ mStateList.Count ;
		}

		/// <summary>
		/// Compares by reference; the log lines name the current state, or "Unknown state." before
		/// one is set.
		/// </summary>
		public int GetIndex ( RxState pState )
		{
			if ( pState == null )
			{
				Console.WriteLine("GetIndex(" +mOriginStr+ "):"+GetCurrentState() + "State is null");
				return -1;
			}

			for ( int i=0;i<mStateList.Count;i++)
			{
				if ( mStateList [ i ] == pState )
				{
					return i;
				}
			}
			Console.WriteLine("GetIndex(" +mOriginStr+ "):"+ GetCurrentState() + "State is not found");
			return -1;
		}

		/// <summary>
		/// The name is matched ignoring case under the current culture, unlike Get(string) and
		/// Goto, which match the name exactly.
		/// </summary>
		public int GetIndex ( string pState )
		{
			if ( string.IsNullOrEmpty( pState) )
			{
				Console.WriteLine("GetIndex(" +mOriginStr+ "):"+ GetCurrentState() + "State is null");
				return -1;
			}

			for ( int i=0;i<mStateList.Count;i++)
			{
				if ( string.Compare ( mStateList [ i ].mNameStr , pState , StringComparison.CurrentCultureIgnoreCase) ==0 )
				{
					return i;
				}
			}
			Console.WriteLine("GetIndex(" +mOriginStr+ "):"+ GetCurrentState() + "State ["+pState+"]is not found");
			return -1;
		}


		public string GetLastState(  )
		{
			return GetLastState ( mStateHistory.Count-1);
		}
		/// <summary>
		/// Index 0 is the oldest entry, and the overload without arguments reads the newest. It
		/// returns "Unknown" when the index is out of range.
		/// </summary>
		public string GetLastState ( int pIndex )
		{
			RxStateHistory [] lArray = mStateHistory.ToArray ();

			if ( pIndex >=0 && pIndex < mStateHistory.Count )
			if ( lArray [ pIndex ] !=null)
				return lArray [ pIndex ].ToString ();
			
			return "Unknown";
		}

		public void Set ( RxState pState )
		{ 
			// Matching is by reference, so setting the current state again records no history and
			// leaves the start time unchanged.
			if ( mState == pState )
				return;
			
			// The same timestamp is used for the history entry and for the state's start time.
			// pState must not be null, because SetTimeActive is called on it.
			float lTime = (float) DateTime.Now.TimeOfDay.TotalSeconds;
			AddHistory ( lTime , pState );

			mState = pState;
			mState.SetTimeActive ( lTime );;
			// The index is recomputed by reference, which gives -1 for a state from another list.
			mStateIndex = GetIndex ( mState);
		}
		public void Set ( int pIndex )
		{
			if (pIndex <0 || pIndex>= mStateList.Count)
			{
				Console.WriteLine("Setting state (" +mOriginStr+ "):"+GetCurrentState()+ "index out of range:"+pIndex);
				return;
			}

			// Selecting the current index only writes two log lines; no switch takes place.
			if (pIndex != mStateIndex)
			{
				mStateIndex = pIndex;
				Set ( mStateList [ pIndex ]  );
			}
			else
			{
				Console.WriteLine("Already set state (" +mOriginStr+ "):"+ mStateIndex ); 
				Console.WriteLine("error: state already set: (" +mOriginStr+ ") N:"+pIndex+","+mStateIndex ); 
			}
		}

		public bool Next ()
		{
			int lIndex = GetIndex ( mState );
			if ( lIndex == -1 )
			{
				Console.WriteLine("error: state not found : (" +mOriginStr+ ") N:"+lIndex+","+mStateIndex);
				return false;
			}

			// Past the last state, Set(int) logs and rejects the index, yet this still returns
			// true. For example, with 3 states at index 2, Set(3) is refused.
			Set ( lIndex + 1 );
			return true;
		}

		public bool Request ( string pNameStr )
		{
			RxState lState = Get ( pNameStr );
			if ( lState != null )
			{

				mRequestState = lState;
				Console.WriteLine ("RxState: ["+ mOriginStr + " Request: found :"+pNameStr);

				return true;
			}
			Console.WriteLine ("RxState: "+ mOriginStr + " Request: not found :"+pNameStr);
			return false;
		}
		public bool RequestNext ()
		{
			// If the current state is unknown, GetIndex gives -1, so the result is 0, which is
			// rejected. Being at the last state is also rejected: with 3 states at index 2, the
			// result is 3, which is not below 3.
			int lIndex = GetIndex ( mState )+1;
			if ( lIndex == 0 || lIndex>=mStateList.Count)
			{
				Console.WriteLine("error: state not found : (" +mOriginStr+ ") N:"+lIndex+","+mStateIndex);
				return false;
			}

			Request ( mStateList[lIndex].mNameStr);
			return true;
		}

		public bool Goto ( string pNameStr )
		{
			
			RxState lState = Get ( pNameStr );
			if ( lState != null)
			{
				// Switches at once, without waiting for the next Update.
				Set ( lState );
				return true;
			}
			Console.WriteLine ("RxState: "+ mOriginStr + "Goto: not found :"+pNameStr);
			return false;
		}

		/// <summary>
		/// Returns the state's update result, 0 on re-entry, -2 when there is no current state, and
		/// -1 when the state has no update delegate.
		/// </summary>
		public int Update ( float pTime )
		{
			if (mUpdateBusyFlag)
			{
				if (mShowDebugFlag && mDegbugOnOff)
					Console.WriteLine ("RxState: Update-reentry prevention :"+mOriginStr+" STATE :"+GetCurrentState());
					return 0;
			}
			mUpdateBusyFlag = true;

			if ( mRequestState != null)
			{
				// A pending request is applied before the update runs, so the requested state runs
				// on this same tick.
				Set ( mRequestState );
				mRequestState = null;
			}

			if (mShowDebugFlag && mDegbugOnOff)
				Console.WriteLine ("RxState: Update:"+mOriginStr+"("+_InternalID+") STATE :"+GetCurrentState());

			if ( mState != null )
			{
				mGUIState = mState;
				int lResult = 0;
				try
				{
					lResult = mState.Update ( pTime );
					// The started flag stays true only until the first update that completes after
					// the state is entered.
					mState.mStateStarted = false;
				}
				catch ( Exception e )
				{
					Console.WriteLine ("Starting state exception:"+e.ToString());
					Dictionary<string , string> dict = new Dictionary<string , string> ( );

					dict [ "state" ] = GetCurrentState ( );
					if ( mRequestState != null)
						dict ["next"] = mRequestState.mNameStr;
					else
						dict ["next"] = "not applicable";

					dict [ "origin" ] = mOriginStr;
					// The report carries the failing state, the pending state if there is one, and
					// the origin name.
					RxInsights.Report ( e,dict);

					FatalExit ( "Exception" , "RxState: "+mOriginStr+":exception in Update state:" + mGUIState.mNameStr + "\n"+e.ToString() );
					// The timer stops on its next tick. The busy flag is still cleared below
					// because the exception is not rethrown, and the method returns 0.
					this.Stop ();
				}
				mUpdateBusyFlag = false;
				return lResult;
			}
			mUpdateBusyFlag = false;
			return -2;
		}

		public int OnGUI ( float pTime )
		{
			if (mGUIState != null)
			{
				RxState lPrevState = mState;
				int lResult=0;
				try
				{
					lResult = mGUIState.OnGUI (pTime);
				}
				catch ( Exception e )
				{
					FatalExit ("Exception" , "RxState: "+mOriginStr+":exception in OnGUI state:" + mGUIState.mNameStr + "\n"+e.ToString() );
				}
				// A switch made during OnGUI is reported as illegal unless the new state's name
				// contains "Fatal".
				if ( ( mState != lPrevState )&&( !mState.mNameStr.Contains("Fatal") ))
				{
					FatalExit ("Exception" , "RxState: "+mOriginStr+": illegal state change detected in OnGUI :" + mState.mNameStr+" from " +lPrevState.mNameStr);
				}
				return lResult;
			}
			return -2;
		}

		public bool IsState ( string pNameStr  )
		{
			if ( mState == null)
				return false;
			// An exact, case-sensitive name comparison.
			if ( mState.mNameStr == pNameStr )
				return true;
			return false;
		}

		/// <summary>
		/// The placeholder GUI delegate used when none is given.
		/// </summary>
		public int StateEmpty ( RxState pState , float pTime )
		{
			return 0;
		}

	




	}
}
