/*
 * Holds one named state: its update, GUI and finished delegates, level, user data and a reference
 * to the owning RxStateList. Goto, Request, Next, RequestNext and GetProgress all forward to that
 * list. The list calls SetTimeActive when the state becomes current, and GetTimeActive measures
 * from that moment. Each instance takes a GUID from a static counter shared by all lists, in order
 * of creation.
 */
using System;
using Xamarin.Forms;

using Xamarin.Forms.Internals;

namespace BelmeTix
{
	public class RxState
	{
		public string mNameStr = "unknown";
		public delegate int OnGUIFunc ( RxState pCallerState , float pTime ) ;
		public delegate bool FinishedFunc ( RxState pCallerState , float pTime ) ;
		public delegate int UpdateFunc ( RxState pCallerState , float pTime ) ;

		public static int mIndex = 0;
		public int mGUID;

		public object mUserData;

		public UpdateFunc mUpdateFunc;
		public OnGUIFunc mOnGUIFunc;
		public FinishedFunc mFinishedFunc;

		public RxStateList mStateList;

		/// <summary>
		/// Level of a state that is run by the list's update tick.
		/// </summary>
		public const int UPDATE = 0;

		public int mLevel;
		float mStateTime = 0;
		public bool mStateStarted = false;

		public void SetTimeActive ( float pTime )
		{
			// Remains true until the list's Update finishes its first run of this state.
			mStateStarted = true;
			mStateTime = pTime;
		}

		/// <summary>
		/// Because the clock is time of day, a state entered before midnight gives a negative
		/// difference after it, e.g. 5 - 86395 = -86390; a day is added back to give 10.
		/// </summary>
		public float GetTimeActive ()
		{
			float lTime = (float) DateTime.Now.TimeOfDay.TotalSeconds - mStateTime;
			return lTime < 0 ? lTime + 86400 : lTime;
		}


		/// <summary>
		/// Reports the owning list's pending request, or "*none*" when there is none.
		/// </summary>
		public string requestStateNameStr
		{
			get
			{
				if(mStateList.mRequestState == null)
				{
					return "*none*";
				}
				return mStateList.mRequestState.mNameStr;
			}
		}

		public RxState ( RxStateList pList , string pNameStr , UpdateFunc pUpdateFunc )
		{
			mStateList = pList;
			// This overload sets level 0 and no GUI delegate, so OnGUI returns -1 for such states.
			mLevel = 0;
			mNameStr = pNameStr;
			mGUID = mIndex++;
			mUpdateFunc = pUpdateFunc;
		}
		public RxState ( RxStateList pList , int pLevel , string pNameStr , UpdateFunc pUpdateFunc , OnGUIFunc pOnGUIFunc )
		{
			mStateList = pList;
			mLevel = pLevel;
			mNameStr = pNameStr;
			mGUID = mIndex++;
			mUpdateFunc = pUpdateFunc;
			mOnGUIFunc = pOnGUIFunc;
		}

		public int Update ( float pTime )
		{
			if ( mUpdateFunc != null )
				return mUpdateFunc.Invoke ( this , pTime );

			// A state without an update delegate returns -1, and RxStateList.Update passes this
			// value on.
			return (-1 );
		}

		public int OnGUI ( float pTime )
		{
			if ( mOnGUIFunc != null )
				return mOnGUIFunc.Invoke ( this , pTime );

			return (-1 );
		}

		public bool Goto ( string pNameStr )
		{
			return mStateList.Goto ( pNameStr );
		}
		public bool Request ( string pNameStr )
		{
			return mStateList.Request ( pNameStr );
		}
		public bool Next ()
		{

			return mStateList.Next ();
		}
		public bool RequestNext ()
		{

			return mStateList.RequestNext ();
		}

		public float GetProgress ()
		{ 
			return mStateList.GetProgress (this);
		}
		
	}
}
