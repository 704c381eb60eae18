/*
 * Bridges Unity scripts to native reading-progress functions linked into the player, covering
 * books, quiz questions and favorites. Each public static request stores its caller's delegate in
 * a static slot for that kind of request. On the macOS player it then calls the native entry,
 * passing this object's name and the name of a handler method. The matching *Complete method later
 * receives a JSON string, parses it into Book, BooksResult or RewardsResult objects and invokes
 * the stored delegate. Each kind of request has one slot, so a second request of the same kind
 * made before the reply arrives replaces the first caller's delegate. Awake must run before any
 * request so that the object name is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Veldarix;
using UnityEngine;


/// <summary>
/// Meant to live on one persistent GameObject: its instance methods are the reply targets, while
/// the request methods are static and share the static fields below.
/// </summary>
public class GSLRewardsWrapper : MonoBehaviour
{

	/// <summary>
	/// Book lists arrive either as an ArrayList of Book or wrapped in a BooksResult; favorite
	/// writes report 1 for success and 0 otherwise.
	/// </summary>
	public delegate void BooksResultsArrayCallback(ArrayList booksArray);
	public delegate void BooksResultsCallback(BooksResult result);
	public delegate void BookResultsCallback(Book result);
	public delegate void RewardsResultsCallback(RewardsResult result);
	
	public delegate void SyncCompleteCallback();
	
	public delegate void SetFavoriteCallback(int result);
	public delegate void DeleteFavoriteCallback(int result);
	public delegate void IsFavoriteCallback(bool isFavorite);
	public delegate void GetFavoritesCallback(ArrayList favorites);
	
	
	/// <summary>
	/// Name of the first GameObject that ran Awake, passed to the native calls as the address for
	/// replies; it stays null until then, so requests made earlier send a null name.
	/// </summary>
	static string thisGameObjectName = null;
	static int randomId = 0;
	/// <summary>
	/// Pending callbacks keyed by the optId read from an XML reply; handleResponse consumes each
	/// entry once.
	/// </summary>
	static Dictionary<int,RewardsResultsCallback> callbacks = new Dictionary<int, RewardsResultsCallback>();
	
	/// <summary>
	/// One delegate per request kind. Each request overwrites its slot, so only the latest caller
	/// of that kind is notified, and the slot is not cleared after a reply.
	/// </summary>
	static RewardsResultsCallback reward_callback;
	static BooksResultsCallback books_callback;
	static BooksResultsArrayCallback booksArrayCallback;
	static BookResultsCallback book_callback;
	static SyncCompleteCallback callback_syncComplete;
	static GetFavoritesCallback getFavorites_callback;
	static SetFavoriteCallback setFavorite_callback;
	static DeleteFavoriteCallback deleteFavorite_callback;
	static IsFavoriteCallback isFavorite_callback;
	
    /// <summary>
    /// "__Internal" binds these declarations to native symbols linked into the player executable
    /// itself rather than to a separate library. The request methods below check for
    /// RuntimePlatform.OSXPlayer before calling them.
    /// </summary>
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int syncResponsesFromEreaderUnityO(string appName, string objectName, string callBack);
	[System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern void closeUnity();
	[System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int getBookUnityO(string bookid, string objectName, string callBack);
	[System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int getBooksUnityO(string bookidsString,string objectName, string callBack);
	[System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int getReadBooksUnityO(string objectName, string callBack);
	[System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int getMostRecentReadBooksUnityO(int amount, string objectName, string callBack);
	[System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int getUnrewardedUnityO(string bookid, int groupid, string objectName, string callBack);
	[System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int getAllUnrewardedUnityO(string objectName, string callBack);
	[System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int getAnsweredUnityO(string bookID, int groupId, string objectName, string callBack);
	[System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int getAllAnsweredUnity(string objectName, string callBack);
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern void markRewardedUnity(string bookID, int questionId);
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern void disposeUnity(string bookID, int questionId);
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern string getFavoritesUnity(string objectName, string callBack);
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int setFavoriteUnity(string bookid, string objectName, string callBack);
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern int deleteFavoriteUnity(string bookid, string objectName, string callBack);
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern bool isFavoriteUnity(string bookid, string objectName, string callBack);
    [System.Runtime.InteropServices.DllImport ("__Internal")]
    private static extern void useDummyDataUnity(bool dummy);
	
	
	
	/** UNITY FUNCTIONS **/
	private void Awake() {
			if (thisGameObjectName != null){
			}
			// Only the first instance records its name and is kept across scene loads through
			// DontDestroyOnLoad; later instances leave the name unchanged, so replies keep going
			// to the first object.
			if (thisGameObjectName == null){
				DontDestroyOnLoad(gameObject);
				thisGameObjectName = gameObject.name;
			}
	}
	
	
	/// <summary>
	/// Requests the reward entries for one book and question group, with the reply going to
	/// GetRewardsComplete. Returns the native call's int; on any other platform nothing is
	/// requested, 0 is returned and the stored callback waits unused.
	/// </summary>
	public static int getAllUnrewarded(string bookId, int groupIndex, RewardsResultsCallback callback) {
		reward_callback = callback;
        if(Application.platform == RuntimePlatform.OSXPlayer) 
            return getUnrewardedUnityO(bookId, groupIndex, thisGameObjectName, "GetRewardsComplete");
		return 0;
	}
	
	/// <summary>
	/// Same flow as the group overload of getAllUnrewarded, but for answered questions. It shares
	/// reward_callback, so if an unrewarded and an answered request are in flight together, both
	/// replies go to whichever callback was set last.
	/// </summary>
	public static int getAllAnswered(string bookId, int groupIndex, RewardsResultsCallback callback) {
		reward_callback = callback;
        if(Application.platform == RuntimePlatform.OSXPlayer) 
            return getAnsweredUnityO(bookId, groupIndex, thisGameObjectName, "GetRewardsComplete");
		return 0;
	}
	
	/// <summary>
	/// Fire-and-forget: there is no callback and no result, and on any platform other than the
	/// macOS player it does nothing.
	/// </summary>
	public static void markRewarded(string bookId, int questionId) {
        if(Application.platform == RuntimePlatform.OSXPlayer) 
            markRewardedUnity (bookId, questionId);
	}
	
    /// <summary>
    /// Matches an XML reply to its pending callback by optId, calls it, then removes the entry so
    /// the same id is not answered twice; an optId with no entry makes the dictionary indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public void handleResponse(String xmlFromPlugin){
        RewardsResult result = parseResponse(xmlFromPlugin);
        callbacks [result.optId]( result );
        callbacks.Remove(result.optId);
    }
	
    /// <summary>
    /// Expects an optId element holding an integer, since int.Parse throws on anything else, and
    /// takes the first error element's inner XML as errorStr when one exists.
    /// </summary>
    static RewardsResult parseResponse(String xml){
        RewardsResult result = new RewardsResult();
        XmlDocument doc = new XmlDocument();
        doc.LoadXml( xml );
        result.optId = int.Parse(doc.GetElementsByTagName( "optId" )[0].InnerXml);
        XmlNodeList errorNodes = doc.GetElementsByTagName( "error" );
        if(errorNodes != null && errorNodes.Count > 0){
            result.errorStr = errorNodes[0].InnerXml;
        }
        XmlNodeList questionNodes = doc.GetElementsByTagName( "question" );
        if(questionNodes != null && questionNodes.Count > 0){
            IEnumerator iter = questionNodes.GetEnumerator();
            while(iter.MoveNext()){
                Question q = new Question (false, false, 0, 0, 0, 0, false);
                result.questions.Add( q );
            }
        }
        return result;
    }
	
	/// <summary>
	/// The callback takes no arguments: the reply string that reaches SyncWitheReaderComplete is
	/// only logged.
	/// </summary>
	public static void syncResponsesFromEreader(string appName, SyncCompleteCallback callBack){
		callback_syncComplete = callBack;
		
        if(Application.platform == RuntimePlatform.OSXPlayer) 
            syncResponsesFromEreaderUnityO(appName, thisGameObjectName, "SyncWitheReaderComplete");
	}
	
	/// <summary>
	/// Forwards a close request to the native side on the macOS player; there is no reply.
	/// </summary>
	public static void close(){
        if(Application.platform == RuntimePlatform.OSXPlayer) 
            closeUnity();
	}
	
	/// <summary>
	/// Single-book lookup. GetBookComplete passes null to the callback when the reply is an empty
	/// string.
	/// </summary>
	public static int getBook(string bookid, BookResultsCallback callBack){
		book_callback = callBack;
		GSLDebug.Log ("getBook id="+bookid);

        if(Application.platform == RuntimePlatform.OSXPlayer) 
            return getBookUnityO(bookid, thisGameObjectName, "GetBookComplete");
		
		return 0;
	}

	
	/// <summary>
	/// Joins the ids with ';' into one string, so {"a","b","c"} becomes "a;b;c" and an empty array
	/// becomes "".
	/// </summary>
	public static int getBooks(string[] bookids, BooksResultsArrayCallback callBack) {
		
		booksArrayCallback = callBack;
		
		StringBuilder sb = new StringBuilder();
		// The separator is written before every id except the first, so the result never has a
		// leading or trailing ';'.
		for ( int i = 0; i < bookids.Length; i++ )
		{
			if (i != 0)
			{
				sb.Append(";");
			}
			sb.Append(bookids[i]);
		}
		
		string joinedStrings = sb.ToString();
		
        return getBooksUnityO(joinedStrings, thisGameObjectName, "GetBooksArrayComplete");
	}
	
	/// <summary>
	/// This method and getMostRecentReadBooks both reply through GetBooksComplete and share
	/// books_callback.
	/// </summary>
	public static int getReadBooks(BooksResultsCallback callBack) {
		books_callback = callBack;
        if(Application.platform == RuntimePlatform.OSXPlayer) 
            return getReadBooksUnityO(thisGameObjectName, "GetBooksComplete");
		return 0;
	}
	/// <summary>
	/// amount goes to the native call as given, with no check here.
	/// </summary>
	public static int getMostRecentReadBooks(int amount, BooksResultsCallback callBack) {
		books_callback = callBack;
        if(Application.platform == RuntimePlatform.OSXPlayer) 
            return getMostRecentReadBooksUnityO(amount, thisGameObjectName, "GetBooksComplete");
		return 0;
	}
	
	/// <summary>
	/// The parameterless overloads ask for entries across all books, yet they still share
	/// reward_callback with the per-group overloads.
	/// </summary>
	public static int getAllUnrewarded(RewardsResultsCallback callBack) {
		reward_callback = callBack;
        if(Application.platform == RuntimePlatform.OSXPlayer) {
            return getAllUnrewardedUnityO(thisGameObjectName, "GetRewardsComplete");
        }
		return 0;
	}
	
	public static int getAllAnswered(RewardsResultsCallback callBack) {
		reward_callback = callBack;
        if(Application.platform == RuntimePlatform.OSXPlayer) 
            return getAllAnsweredUnity(thisGameObjectName, "GetRewardsComplete");
		return 0;
	}
    /// <summary>
    /// Like markRewarded, a fire-and-forget native call with no reply.
    /// </summary>
    public static void dispose(string bookId, int questionId) {
        if(Application.platform == RuntimePlatform.OSXPlayer) 
            disposeUnity (bookId, questionId);
	}
	
	/// <summary>
	/// Forwards the flag to the native side on the macOS player only; there is no reply.
	/// </summary>
	public static void useDummyData(bool dummy) {
        if(Application.platform == RuntimePlatform.OSXPlayer) 
            useDummyDataUnity(dummy);
	}
	
	
	/// <summary>
	/// Works in two modes. With a null callback, the native call returns the favorites JSON
	/// directly; this method decodes it, returning an empty ArrayList for a null or empty string.
	/// With a callback, the reply goes to getFavoritesComplete and this method returns null. On any
	/// platform other than the macOS player it returns null.
	/// </summary>
	public static ArrayList getFavorites(GetFavoritesCallback callback) {
		getFavorites_callback = callback;
        if(Application.platform == RuntimePlatform.OSXPlayer)
        {
            if (callback == null)
            {
                string favoritesJson = getFavoritesUnity(null, null);
                if(favoritesJson == null || favoritesJson.Length == 0)
                {
                    return new ArrayList();
                }
                return (ArrayList)MiniJSON.jsonDecode(favoritesJson);
            }
            else
            {
                getFavoritesUnity(thisGameObjectName, "getFavoritesComplete");
            }
        }
		return null;
	}
	
	/// <summary>
	/// The native request is made, and its int returned, only on the macOS player when a callback
	/// is given; every other path returns 0. The outcome then arrives as 1 or 0 in
	/// setFavoriteComplete.
	/// </summary>
	public static int setFavorite(string bookid, SetFavoriteCallback callback) {
		setFavorite_callback = callback;
        if(Application.platform == RuntimePlatform.OSXPlayer)
        {
            if (callback == null)
            {
            }
            else
            {
				return setFavoriteUnity(bookid, thisGameObjectName, "setFavoriteComplete");
            }
        }
		return 0;
	}
	
	/// <summary>
	/// Mirrors setFavorite: a native request is made only when a callback is given, and
	/// deleteFavoriteComplete reports 1 or 0.
	/// </summary>
	public static int deleteFavorite(string bookid, DeleteFavoriteCallback callback) {
		deleteFavorite_callback = callback;
        if(Application.platform == RuntimePlatform.OSXPlayer)
        {
            if (callback == null)
            {
            }
            else return deleteFavoriteUnity(bookid, thisGameObjectName, "deleteFavoriteComplete");
        }
		return 0;
	}
	
	/// <summary>
	/// With a null callback, the answer comes back synchronously from the native call. With a
	/// callback, this method returns false at once and the real answer arrives in
	/// isFavoriteComplete, so callers that pass a callback must ignore the return value.
	/// </summary>
	public static bool isFavorite(string bookid, IsFavoriteCallback callback) {
		isFavorite_callback = callback;
        if(Application.platform == RuntimePlatform.OSXPlayer)
        {
            
            if (callback == null)
            {
                return isFavoriteUnity(bookid, null, null);
            }
            else
            {
				isFavoriteUnity(bookid, thisGameObjectName, "isFavoriteComplete");
            }
        }
        return false;
	}
	
	
	
	
	
	/** COMPLETE **/
	
	public void SyncWitheReaderComplete(string result){
		GSLDebug.Log ("SyncWitheReaderComplete Unity "+result);
		// The null check lets a sync started with a null callback finish without error.
		if(callback_syncComplete != null)
			callback_syncComplete();
	}
	
    public void GetBookComplete(string result) {
		GSLDebug.Log ("GetBookComplete Unity "+result);
		// An empty-string reply means no book; any other string is decoded as a single JSON
		// object.
		if(result != ""){
			Book book = ParseAndGetBook(result);
			book_callback(book);
		}else{
			book_callback(null);
		}
	}
	
	
	
    public void GetBooksArrayComplete(string result) {
		
        // A null or empty reply gives the callback null rather than an empty list, so callers must
        // handle null as well as an empty list.
        if(result != "" && result != null){
			GSLDebug.Log ("GSLD: GetBooksArrayComplete result:"+result);
			booksArrayCallback( ParseAndGetBooks(result) );
		}else{
			booksArrayCallback(null);
		}
    }
	
	public void GetBooksComplete(string result) {
		GSLDebug.Log ("GetBooksComplete Unity "+result);
		// The parse returns null when the JSON decodes to null, and that null is passed straight
		// to the callback.
		BooksResult bookResult = ParseAndGetBookResult(result);
		books_callback(bookResult);
	}
	
	public void GetRewardsComplete(string result) {	
		GSLDebug.Log ("GetRewardsComplete Unity "+result);
		// As with books, a reply that decodes to null reaches the callback as a null result.
		RewardsResult rewardsResult = ParseAndGetRewardsResult(result);
		if(reward_callback != null)
			reward_callback(rewardsResult);
	}
	
	
	/// <summary>
	/// Decodes a JSON array of book objects and converts each one with the Hashtable overload of
	/// ParseAndGetBook, keeping array order. A null decode gives null rather than an empty list,
	/// and each element must be a JSON object because the foreach casts it to Hashtable.
	/// </summary>
	ArrayList ParseAndGetBooks(string Json) {
        ArrayList list = new ArrayList();
        ArrayList Request_Array	= (ArrayList)MiniJSON.jsonDecode(Json);
        if(Request_Array == null){
			GSLDebug.Log("ParseAndGetBooks:  array is null");
            return null;
        }
        Book loopBook;
        foreach(Hashtable hs in Request_Array)
        {
			loopBook = new Book();
			loopBook = this.ParseAndGetBook(hs);
			list.Add(loopBook);
        }
        return list;
    }
    
    /// <summary>
    /// Copies only the keys that are present, so missing fields keep Book's default values.
    /// </summary>
    Book ParseAndGetBook(Hashtable innerTable) {
        Book b = new Book();
        if(innerTable.ContainsKey("id")){
            b.BookId =	(string)innerTable["id"];
        }
        if(innerTable.ContainsKey("title")){
            b.Title =	(string)innerTable["title"];
        }
        if(innerTable.ContainsKey("progress")){
            b.Progress = Convert.ToInt32(innerTable["progress"]);
        }
        // timestamps holds milliseconds since 1970-01-01, and dividing by 1000 gives seconds, so
        // 1500 becomes 1.5 s after the epoch. The epoch DateTime has Kind Unspecified, which
        // ToLocalTime treats as UTC, so the result is the local clock time of that instant.
        if(innerTable.ContainsKey("timestamps")){
            System.DateTime epoch = new System.DateTime(1970, 1, 1);
            GSLDebug.Log(" timestamps"+innerTable["timestamps"]);
            b.TimeStamps = epoch.AddSeconds(Convert.ToDouble(innerTable["timestamps"]) / 1000.0);
            b.TimeStamps =  b.TimeStamps.ToLocalTime();

        }
        // questions is an object mapping group names to arrays of question objects. All groups are
        // flattened into the single list b.questions in Hashtable key order, which is undefined,
        // so groups do not come out in a stable order; the group name itself is only logged.
        if(innerTable.ContainsKey("questions")){
            Hashtable innerInnerTable = (Hashtable)innerTable["questions"];
            //various endings
            if(innerInnerTable != null){
                foreach(String key in innerInnerTable.Keys){
                    GSLDebug.Log("Key:"+key);
                    ArrayList groupQuestions = (ArrayList)innerInnerTable[key];
                    if(groupQuestions != null){
                        foreach(Hashtable h in groupQuestions ){
                            Question q = new Question();
                            // Each question field is optional and read on its own, so a partial
                            // entry still yields a Question with defaults for the rest.
                            if(h.ContainsKey("id")){
                                q.ID = Convert.ToInt32(h["id"]);
                            }
                            if(h.ContainsKey("group_index")){
                                q.index = Convert.ToInt32(h["group_index"]);
                            }
                            if(h.ContainsKey("numOfAttempts")){
                                q.attempts = Convert.ToInt32(h["numOfAttempts"]);
                            }
                            if(h.ContainsKey("rewardedFlag")){
                                q.rewarded = Convert.ToBoolean(h["rewardedFlag"]);
                            }
                            if(h.ContainsKey("user_answer")){
                                q.UserAnswer = Convert.ToInt32(h["user_answer"]);
                            }
                            if(h.ContainsKey("success")){
                                q.Success = Convert.ToBoolean(h["success"]);
                            }
                            if(h.ContainsKey("status")){
                                q.Status = (string)h["status"];
                            }
                            b.questions.Add (q);
                        }
                    }
                }
            }
        }
        return b;
    }
    
    /// <summary>
    /// Expects the whole string to decode to one JSON object; the cast throws InvalidCastException
    /// if it decodes to a list.
    /// </summary>
    Book ParseAndGetBook(string Json) {
        Hashtable book	= (Hashtable)MiniJSON.jsonDecode(Json);
        return this.ParseAndGetBook(book);
    }
    
    /// <summary>
    /// Repeats the per-book field mapping of ParseAndGetBook(Hashtable) inline, so a change to one
    /// must be copied to the other. The books are collected into BooksResult.books instead of an
    /// ArrayList.
    /// </summary>
    BooksResult ParseAndGetBookResult(string Json) {
        BooksResult br = new BooksResult();
        ArrayList Request_Array	= (ArrayList)MiniJSON.jsonDecode(Json);
        if(Request_Array == null){
            GSLDebug.Log("getBookResult:  array is null");
            return null;
        }
        foreach(Hashtable hs in Request_Array)
        {
            Book loopBook = new Book();
            //get id
            if(hs.ContainsKey("id")){
                loopBook.BookId =	(string)hs["id"];
            }
            //get title
            if(hs.ContainsKey("title")){
                loopBook.Title =	(string)hs["title"];
            }
            //get progress
            if(hs.ContainsKey("progress")){
                loopBook.Progress = Convert.ToInt32(hs["progress"]);
            }
            //get timestamps
            if(hs.ContainsKey("timestamps")){
                System.DateTime epoch = new System.DateTime(1970, 1, 1);
                GSLDebug.Log(" timestamps"+hs["timestamps"]);
                loopBook.TimeStamps = epoch.AddSeconds(Convert.ToDouble(hs["timestamps"]) / 1000.0);
                loopBook.TimeStamps =  loopBook.TimeStamps.ToLocalTime();
            }
            
            //get questions
            if(hs.ContainsKey("questions")){
                Hashtable innerTable = (Hashtable)hs["questions"];
                //various endings
                if(innerTable != null){
                    foreach(String key in innerTable.Keys){
                        GSLDebug.Log("Key:"+key);
                        ArrayList groupQuestions = (ArrayList)innerTable[key];
                        if(groupQuestions != null){
                            foreach(Hashtable h in groupQuestions ){
                                Question q = new Question();
                                if(h.ContainsKey("id")){
                                    q.ID = Convert.ToInt32(h["id"]);
                                }
                                if(h.ContainsKey("group_index")){
                                    q.index = Convert.ToInt32(h["group_index"]);
                                }
                                if(h.ContainsKey("numOfAttempts")){
                                    q.attempts = Convert.ToInt32(h["numOfAttempts"]);
                                }
                                if(h.ContainsKey("rewardedFlag")){
                                    q.rewarded = Convert.ToBoolean(h["rewardedFlag"]);
                                }
                                if(h.ContainsKey("user_answer")){
                                    q.UserAnswer = Convert.ToInt32(h["user_answer"]);
                                }
                                if(h.ContainsKey("success")){
                                    q.Success = Convert.ToBoolean(h["success"]);
                                }
                                if(h.ContainsKey("status")){
                                    q.Status = (string)h["status"];
                                }
                                loopBook.questions.Add (q);
                            }
                        }
                    }
                }
            }
            br.books.Add(loopBook);
        }
        return br;
    }
    
    /// <summary>
    /// Reads a flat JSON array of question objects that use the same keys as the per-book question
    /// entries; a null decode returns null, not an empty result.
    /// </summary>
    RewardsResult ParseAndGetRewardsResult(string Json) {
        RewardsResult rr = new RewardsResult();
        ArrayList Request_Array	= (ArrayList)MiniJSON.jsonDecode(Json);
        if(Request_Array == null){
            GSLDebug.Log("getRewardsResult:  array is null");
            return null;
        }
        foreach(Hashtable hs in Request_Array)
        {
            Question loopQuestion = new Question();
            //get id
            if(hs.ContainsKey("id")){
                loopQuestion.ID = Convert.ToInt32(hs["id"]);
            }
            if(hs.ContainsKey("group_index")){
                loopQuestion.index = Convert.ToInt32(hs["group_index"]);
            }
            if(hs.ContainsKey("numOfAttempts")){
                loopQuestion.attempts = Convert.ToInt32(hs["numOfAttempts"]);
            }
            if(hs.ContainsKey("rewardedFlag")){
                loopQuestion.rewarded = Convert.ToBoolean(hs["rewardedFlag"]);
            }
            if(hs.ContainsKey("user_answer")){
                loopQuestion.UserAnswer = Convert.ToInt32(hs["user_answer"]);
            }
            if(hs.ContainsKey("status")){
                loopQuestion.Status = (string)hs["status"];
            }
            if(hs.ContainsKey("success")){
                loopQuestion.Success = Convert.ToBoolean(hs["success"]);
            }
            rr.questions.Add(loopQuestion);
        }
        return rr;
        
    }
	
	/// <summary>
	/// Reply for getFavorites in callback mode. Null or empty text becomes an empty ArrayList, so
	/// the callback does not receive null in that case, and nothing is decoded when no callback is
	/// stored.
	/// </summary>
	void getFavoritesComplete(string favoritesJson)
	{
		GSLDebug.Log ("getFavoritesComplete:\n" + favoritesJson);
		
		if (favoritesJson == null || favoritesJson.Length == 0)
		{
			if (getFavorites_callback != null)
			{
				ArrayList favorites = new ArrayList();
				getFavorites_callback(favorites);
			}
		}
		else
		{
			if (getFavorites_callback != null)
			{
				ArrayList favorites = (ArrayList)MiniJSON.jsonDecode(favoritesJson);
				getFavorites_callback(favorites);
			}
		}
	}
	
	/// <summary>
	/// Only the exact, case-sensitive text "success" maps to 1; any other reply, including null,
	/// maps to 0.
	/// </summary>
	void setFavoriteComplete(string result)
	{
		GSLDebug.Log ("setFavoriteComplete:" + result);
		if (setFavorite_callback != null)
		{
			if (result == "success")
				setFavorite_callback (1);
			else
				setFavorite_callback (0);
		}
	}
	
	/// <summary>
	/// Uses the same mapping as setFavoriteComplete: "success" gives 1 and anything else gives 0.
	/// </summary>
	void deleteFavoriteComplete(string result)
	{
		GSLDebug.Log ("deleteFavoriteComplete:" + result);
		if (deleteFavorite_callback != null)
		{
			if (result == "success")
				deleteFavorite_callback (1);
			else
				deleteFavorite_callback (0);
		}
	}
	/// <summary>
	/// Only the exact text "true" counts as a favorite; "True" or any other reply gives false.
	/// </summary>
	void isFavoriteComplete(string result)
	{
		GSLDebug.Log ("isFavoriteComplete:" + result);
		if (isFavorite_callback != null)
		{
			if (result == "true")
				isFavorite_callback (true);
			else
				isFavorite_callback (false);
		}
	}

}
