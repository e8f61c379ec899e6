/*
 * Talks to an HTTP API under baseuri to sign users in and up, reset passwords, confirm codes, ask
 * checkme whether the caller is accepted, and read the purchase state of a media item. Blocking
 * methods go through Post and Get on one shared HttpClient and wait on .Result. The Asy methods
 * run UnityWebRequest coroutines on Alc.ins and report back through callbacks. ValidateUsername
 * decides whether a username is a phone or an e-mail, and phones get a leading '+'. Replies become
 * exceptions either by HTTP status (SignIn) or by the errcode in data.status (ParseStatus), and
 * AlcConfig.isPc picks media id 362 instead of 363.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Dm;
using Assets.Scripts.App.Dm.Cookies;
using Assets.Scripts.Cyvirio.ZentezaApi;
using Assets.Scripts.Mdl.IAP;
using App.EvneMex.Helpers;
using UnityEngine;
using UnityEngine.Networking;

namespace AldeVex
{
    public partial class CyvirioProtocol
    {
        /// <summary>
        /// AsyGetProductInfo fills these: mobileProduct for id 363 and pcProduct for 362. Each
        /// stays null until a reply arrives that carries a non-empty price.
        /// </summary>
        public static CyvirioProductInfo mobileProduct;
        public static CyvirioProductInfo pcProduct;
        
        /// <summary>
        /// Post and Get share this one client for every blocking request.
        /// </summary>
        static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();

        /// <summary>
        /// Request paths are appended to this as they are, so it must have no trailing slash:
        /// "/newapi/site/login" gives baseuri + "/newapi/site/login".
        /// </summary>
        public static string baseuri = "https://api.bookshop.example";
        /// <summary>
        /// Coroutine that calls onReady once after the request ends. On a network or HTTP error it
        /// passes a null body and false, otherwise the body text and true, and responseCode in both
        /// cases.
        /// </summary>
        static IEnumerator PostResCor(string URL, Action<string, long, bool> onReady,  WWWForm form = null, bool showAlertOnError = false) {
            UnityWebRequest www = UnityWebRequest.Post(URL, form);

            UnityWebRequestAsyncOperation a = www.SendWebRequest();

            // Suspends until the request has finished; the error flags checked below are only
            // meaningful after this.
            yield return a;

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);

                if (showAlertOnError)
                {
                    // Shown only when the caller passes showAlertOnError as true; the callers in
                    // this class leave it at its default of false.
                    App.Comp.MessageBoxMed.ShowAlert(LangDm.ins.Lcl("msg_no_internet_connection"));
                }

                onReady(null, www.responseCode, false);
            }
            else
            {
                string resultErr = www.downloadHandler.text;
                Debug.Log("Form upload complete!");

                onReady(resultErr, www.responseCode, true);
            }
        }

        /// <summary>
        /// Same onReady contract as PostResCor, but sends a GET with no form.
        /// </summary>
        static IEnumerator GetResCor(string URL, Action<string, long, bool> onReady, bool showAlertOnError = false)
        {
            
            UnityWebRequest www = UnityWebRequest.Get(URL);

             yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);

                if (showAlertOnError)
                {
                    App.Comp.MessageBoxMed.ShowAlert(LangDm.ins.Lcl("msg_no_internet_connection"));
                }

                onReady(null, www.responseCode, false);
            }
            else
            {
                string resultErr = www.downloadHandler.text;
                Debug.Log("Form upload complete!");

                onReady(resultErr, www.responseCode, true);
            }
        }
        
        
        /// <summary>
        /// Non-blocking form post. It returns false without ever calling callBack when Alc.ins is
        /// missing or the device reports no network. Otherwise it starts the coroutine and returns
        /// true, and callBack later gets the status code and the body, which is null on failure.
        /// </summary>
        static bool PostAsy(string path, Dictionary<string, string> parameters, Action<CyvirioResponse> callBack)
        {
            WWWForm form = new WWWForm();
            foreach (var pair in parameters)
            {
                form.AddField(pair.Key, pair.Value);
            }

            CyvirioResponse res = new CyvirioResponse();
            string url = baseuri + path;

            // Alc.ins is tested through Unity's object-to-bool conversion, so a destroyed instance
            // counts as missing, just as null does.
            if (Alc.ins && Application.internetReachability != NetworkReachability.NotReachable)
            {
                Action<string, long, bool> resCallBack = (result, statusCode, isSuccess) =>
                {
                    res.StatusCode = (int) statusCode;
                    res.Content = result;
                    callBack(res);
                };
                
                Alc.ins.StartCoroutine(PostResCor(url, resCallBack));
                return true;
            }

            return false;
        }

  
        /// <summary>
        /// Callback-based request for path. The returned bool and the callback follow the same
        /// rules as PostAsy, except that a failed request reports StatusCode 0 instead of the
        /// server's code.
        /// </summary>
        static bool GetAsy(string path, Action<CyvirioResponse> callBack)
        {
            CyvirioResponse res = new CyvirioResponse();
            string url = baseuri + path;
        
            if (Alc.ins && Application.internetReachability != NetworkReachability.NotReachable)
            {
                Action<string, long, bool> resCallBack = (result, statusCode, isSuccess) =>
                {
                    res.StatusCode = (int) statusCode;
                    res.Content = result;
                    if (!isSuccess)
                    {
                        res.StatusCode = 0;
                    }
                    callBack(res);
                };
            
                Alc.ins.StartCoroutine(PostResCor(url, resCallBack));
                return true;
            }

            return false;
        }
        
        
        
        
        /// <summary>
        /// Blocking form-encoded POST. Waiting on .Result stalls the calling thread, and a
        /// transport failure comes out as an AggregateException. Status and body are returned as
        /// they arrived, with no success check.
        /// </summary>
        static CyvirioResponse Post(string path, Dictionary<string, string> parameters)
        {
            var content = new System.Net.Http.FormUrlEncodedContent(parameters);

            var response = client.PostAsync(baseuri + path, content).Result;

            CyvirioResponse res = new CyvirioResponse();

            res.StatusCode = (int)response.StatusCode;
            res.Content = response.Content.ReadAsStringAsync().Result;
            return res;
        }

        /// <summary>
        /// Blocking GET. Any status outside 2xx is folded into StatusCode 0 while the body is still
        /// read, so callers can tell a success code such as 200 from failure but not one failure
        /// from another.
        /// </summary>
        static CyvirioResponse Get(string path)
        {
            CyvirioResponse res = new CyvirioResponse();

            var response = client.GetAsync(baseuri + path).Result;
            if (response.IsSuccessStatusCode)
            {
                res.StatusCode = (int)response.StatusCode;
            }
            else
            {
                res.StatusCode = 0;
            }
            res.Content = response.Content.ReadAsStringAsync().Result;
            return res;
        }

        internal static bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsValidPhoneNumber(string number)
        {
            // An optional '+' followed by 10 to 13 digits and nothing else: "+123456789012" (12
            // digits) passes, while "123-4567890" or a 9-digit number fails.
            var phoneNumber = System.Text.RegularExpressions.Regex.Match(number, @"^(\+?[0-9]{10,13})$");
            return phoneNumber.Success;
        }

        /// <summary>
        /// Returns true for a phone number and false for an e-mail, and throws ArgumentException
        /// for anything invalid. Any '@' in the string sends it down the e-mail path. username must
        /// not be null.
        /// </summary>
        public static bool ValidateUsername(string username)
        {
            bool isPhone = false;
            if (username.Contains("@"))
            {
                bool isEmail = IsValidEmail(username);
                if (!isEmail)
                {
                    throw new ArgumentException("Noto'g'ri e-mail kiritilgan");
                }
                // OK! Email.
            }
            else
            {
                if (!IsValidPhoneNumber(username))
                {
                    throw new ArgumentException("Noto'g'ri telefon raqami kiritilgan");
                }

                isPhone = true;
            }
            return isPhone;
        }

        /// <summary>
        /// The "data" value is read as a string and parsed again as its own JSON object, which
        /// holds sessionID and userID. A reply without "data" throws UnknownErrorException.
        /// </summary>
        static CyvirioSessionInfo ParseSignInResponse(string responseContent)
        {
            JSONObject rootList = CyvirioJson.ParseObject(responseContent);
            if (CyvirioJson.ContainsKey(rootList, "data"))
            {
                JSONObject dataList = CyvirioJson.ParseObject(CyvirioJson.GetValueAsString(rootList, "data"));
                return new CyvirioSessionInfo()
                {
                    sessionId = CyvirioJson.GetValueAsString(dataList, "sessionID"),
                    userId = CyvirioJson.GetValueAsUint64(dataList, "userID"),
                };
            }

            throw new UnknownErrorException("Xatolik sodir bo'ldi");
        }

        /// <summary>
        /// Trims and validates the username, adds '+' to phones, and posts the credentials with the
        /// device key, OS and app version. Statuses 401, 402 and 403 map to specific exceptions and
        /// any other non-200 status to UnknownErrorException. Only a 200 reply is parsed, and the
        /// returned info carries the normalized username.
        /// </summary>
        public static CyvirioSessionInfo SignIn(string username, string password)
        {
            string os = GetShortOsInfo();
            string ver = Application.version;
            string uid = ResVersionController.GetUniqueIdentifier();
            
            username = username.Trim();
            
            if (string.IsNullOrEmpty(username))
            {
                throw new ArgumentException("E-mail yoki telefon kiritilmagan");
            }

            bool isPhone = ValidateUsername(username);

            // For example, "123456789012" passes the phone check and is sent as "+123456789012".
            if (isPhone && !username.StartsWith("+"))
            {
                username = "+" + username;
            }
            
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "username", username },
                { "password", password },
                { "deviceKey", uid }, 
                { "os", os },
                { "ver", ver },
                { "type", "olimbola" }
            };

            var response = Post("/newapi/site/login", parameters);

            Debug.Log("status : "+response.StatusCode);

            
            // The 401 message names phone or e-mail according to how ValidateUsername classified
            // the username.
            if (response.StatusCode == 401)
            {
                if (isPhone)
                {
                    throw new InvalidCredentialsException("Telefon yoki parol noto'g'ri");
                }

                throw new InvalidCredentialsException("E-mail yoki parol noto'g'ri");
            }
            

            if (response.StatusCode == 402)
            {
                throw new DeviceLimitExceededException("Qurilmalar soni belgilanganidan ko'payib ketdi");
            }


            if (response.StatusCode == 403)
            {
                throw new AccountBlockedException("Bu profil bloklangan");
            }
         

            // Comes after the specific codes, so it only catches statuses not handled above.
            if (response.StatusCode != 200)
            {
                throw new UnknownErrorException("Serverga ulanib bo'lmadi");
            }
        
            CyvirioSessionInfo info = ParseSignInResponse(response.Content);
            info.username = username;
            return info;
        }

        /// <summary>
        /// Reads data.status[0] and acts on its errcode. Code 0, or no errcode at all, returns
        /// normally, and so does a body without data or status. Codes 1, 2 and 3 throw their own
        /// exceptions, and any other code throws UnknownErrorException. A non-blank msg from the
        /// server replaces the default text.
        /// </summary>
        static void ParseStatus(string responseContent)
        {
            // -1 stands for "no errcode found", which lets the method return without throwing.
            int errCode = -1;
            JSONObject rootList = CyvirioJson.ParseObject(responseContent);
            Debug.Log(rootList);

            string resultErrCodeMsg = null;

            if (CyvirioJson.ContainsKey(rootList, "data"))
            {
                JSONObject dataList = CyvirioJson.ParseObject(CyvirioJson.GetValueAsString(rootList, "data"));
                if (CyvirioJson.ContainsKey(dataList, "status"))
                {
                    // "status" is parsed as a JSON array, and only its first element is read.
                    JSONObject statusList = CyvirioJson.ParseArray(CyvirioJson.GetValueAsString(dataList, "status"));
                    if (statusList.Count > 0)
                    {
                        Debug.Log(statusList);
                        JSONObject status = CyvirioJson.GetArrayElement(statusList, 0);
                        Debug.Log(status);
                        if (status.HasField("errcode"))
                        {
                            errCode = (int)status["errcode"].i;
                        }
                        if (status.HasField("msg"))
                        {
                            string errCodeMsg = status["msg"].str;
                            if (!string.IsNullOrWhiteSpace(errCodeMsg))
                            {
                                resultErrCodeMsg = errCodeMsg;
                            }
                        }


                    }
                }
            }

            // For example, errcode 2 with msg " " keeps the default text, because a blank msg
            // never reaches resultErrCodeMsg.
            if (errCode != -1)
            {
                if (errCode == 0)
                {
                    return;
                }

                if (errCode == 1)
                {
                    throw new RequredFieldsNotSpecifiedException(resultErrCodeMsg ?? "Kerakli maydon to'ldirilmagan");
                }

                if (errCode == 2)
                {
                    throw new ExistingAccountException(resultErrCodeMsg ?? "Bunday email/telefonli profil mavjud emas");
                }

                if (errCode == 3)
                {
                    throw new ExistingAccountException(resultErrCodeMsg ?? "Bunday email/telefonli profil mavjud");
                }

                throw new UnknownErrorException(resultErrCodeMsg ?? "Xatolik sodir bo'ldi");
            }
        }

        /// <summary>
        /// Validates and normalizes the username the same way SignIn does. It sends the password
        /// both as password and as confirm_password, together with a fixed city, and picks the
        /// phone or e-mail registration path. Success is judged only by ParseStatus on the body;
        /// the HTTP status is not checked.
        /// </summary>
        public static void SignUp(string username, string password, string firstName, string lastName)
        {
            username = username.Trim();

            bool isPhone = ValidateUsername(username);

            if (isPhone && !username.StartsWith("+"))
            {
                username = "+" + username;
            }

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("username", username);
            param.Add("password", password);
            param.Add("confirm_password", password);
            param.Add("first_name", firstName);
            param.Add("last_name", lastName);
            param.Add("city", "Tashkent");

            // Phones are also sent in a separate "phone" field, which already has the '+'.
            if (isPhone)
            {
                param.Add("phone", username);
            }

            string path = isPhone ? "/newapi/site/registerphone" : "/newapi/site/register";

            var responseContent = Post(path, param).Content;
  
            ParseStatus(responseContent);
        }
  
        /// <summary>
        /// Calls callBack(true) at once on Android or when the active user name contains
        /// "demo2020". Otherwise it asks checkme through GetAsy and passes true only for status 200
        /// with a body of exactly "1". If the request cannot start, callBack(false) runs
        /// synchronously and false is returned, so the caller gets a callback either way.
        /// activeUserName must not be null.
        /// </summary>
        public static bool AsyWhereAmI(Action<bool> callBack)
        {
            if (Application.platform == RuntimePlatform.Android || AlcPlayerPrefs.activeUserName.Contains("demo2020"))
            {
                Debug.Log("isuzbek true----------------------------------");
                callBack(true);
                return true;
            }

            bool yes = GetAsy("/newapi/site/checkme", x =>
            {
                // The comparison is exact, so a body of "1 " or "1\n" counts as false.
                bool result = (x.StatusCode == 200 && x.Content == "1");
                callBack(result);
            });

            if (!yes)
            {
                callBack(false);
            }
            return yes;
        }
        
        /// <summary>
        /// Requests item 363, or 362 on PC. When the parsed media has a non-empty price, it is
        /// stored in mobileProduct or pcProduct and passed to callBack; otherwise callBack gets
        /// null. The method returns false without calling back when the device is offline or
        /// Alc.ins is missing.
        /// </summary>
        public static bool AsyGetProductInfo(Action<CyvirioProductInfo> callBack)
        {
            int _id = 363;
            if (AlcConfig.isPc) _id = 362;
            
            string url = $"{baseuri}/newapi/media/one/{_id}";

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            
            
            if (!Alc.ins) return false;
            Alc.ins.StartCoroutine(PostResCor(url, (resString, code, success) =>
            {
                Debug.Log(resString);
                // JsonUtility maps the body onto CyvirioProductInfoContainer, whose media field
                // holds the product.
                var containerContainer = JsonUtility.FromJson<CyvirioProductInfoContainer>(resString);
                if (containerContainer == null)
                {
                    callBack?.Invoke(null);
                    return;
                }
                var res = containerContainer.media;
                if (res != null && !string.IsNullOrEmpty(res.price))
                {
                    // _id is captured from the enclosing call, so the result is stored in the slot
                    // of the platform chosen when the request was made.
                    if (_id == 363)
                    {
                        mobileProduct = res;
                    }
                    else
                    {
                        pcProduct = res;
                    }
                    
                    Debug.Log("product price : "+res.price);
                    callBack?.Invoke(res);
                }
                else
                {   
                    callBack?.Invoke(null);
                }
            }));

            return true;
        }


        /// <summary>
        /// Blocking version of AsyWhereAmI. The demo2020 shortcut still applies but the Android one
        /// does not. Because Get folds failures into 0, only status 200 with a body of "1" gives
        /// true.
        /// </summary>
        public static bool WhereAmI()
        {
            if (AlcPlayerPrefs.activeUserName.Contains("demo2020")) return true;
            var response = Get("/newapi/site/checkme");

            return response.StatusCode == 200 && response.Content == "1";
        }

        /// <summary>
        /// Requires both fields to be non-blank, then compares them after trimming, so "abc " and "
        /// abc" match and "abc" is sent. Unlike the flows that rely on ParseStatus alone, a non-200
        /// status throws before the body is read.
        /// </summary>
        public static void PasswordChange(string userName, string password, string passwordConfirm)
        {
            if (string.IsNullOrWhiteSpace(password) || string.IsNullOrWhiteSpace(passwordConfirm))
            {
                throw new RequredFieldsNotSpecifiedException(LangDm.ins.Lcl("please_fill_all_input_fields"));
            }
            
            password = password.Trim();
            passwordConfirm = passwordConfirm.Trim();

            if (password != passwordConfirm)
            {
                throw new PasswordNotConfirmedException(LangDm.ins.Lcl("passwords_do_not_match"));
            }


            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "username", userName },
                { "password", password },
                { "confirm_password", passwordConfirm },
            };

            var response = Post( "/newapi/site/resetpassonphone", parameters);

            if (response.StatusCode != 200)
            {
                throw new UnknownErrorException("Xatolik sodir bo'ldi");
            }

            var respContent = response.Content;

            ParseStatus(respContent);

        }

        /// <summary>
        /// The classification decides both the field name and the endpoint. Phones are sent as
        /// "username" with '+' added and a type to forgotpassphone, and e-mails as "email" to
        /// forgotpassword. The outcome comes only from ParseStatus.
        /// </summary>
        public static void ForgetPassword(string username)
        {
            
            bool isPhone = ValidateUsername(username);

            Dictionary<string, string> param = new Dictionary<string, string>();

            if (isPhone)
            {
                if (!username.StartsWith("+"))
                {
                    username = "+" + username;
                }

                param.Add("username", username);
                param.Add("type", "olimbola");
            }
            else
            {
                param.Add("email", username);
            }

            string path = isPhone ? "/newapi/site/forgotpassphone" : "/newapi/site/forgotpassword";

            var responseContent = Post(path, param).Content;
    
            ParseStatus(responseContent);

        }


      
        /// <summary>
        /// The Application.platform enum name, followed by a space and GetPlatformVersion() when
        /// that text is not blank. A blank version leaves only the name, for example "Android".
        /// </summary>
        public static string GetShortOsInfo()
        {
            string shortOsInfo = "";

            shortOsInfo = Application.platform.ToString();
            string platformVersion = GetPlatformVersion();
            if (!string.IsNullOrWhiteSpace(platformVersion))
            {
                shortOsInfo = shortOsInfo + " " + platformVersion;
            }

            return shortOsInfo;
        }

        /// <summary>
        /// Sends the code with the same os, type and device key that SignIn uses. The phone value
        /// is passed on unchanged, with no trimming and no '+' added. The outcome is decided by
        /// ParseStatus alone.
        /// </summary>
        public static void ConfirmSignUp(string phone, string code)
        {
            string os = GetShortOsInfo();
            string ver = Application.version;
            string uid = ResVersionController.GetUniqueIdentifier();

            Dictionary<string, string> couponData = new Dictionary<string, string>
            {
                { "username", phone },
                { "code", code },
                { "os", os },
                { "type", "olimbola" },
                { "deviceKey", uid }
            };

            var responseContent = Post("/newapi/site/confirm", couponData).Content;
  
            ParseStatus(responseContent);
        }
    
        /// <summary>
        /// Sends only the username and the code; as with ConfirmSignUp, ParseStatus alone decides
        /// success.
        /// </summary>
        public static void ConfirmForget(string phone, string code)
        {
            Dictionary<string, string> couponData = new Dictionary<string, string>
            {
                { "username", phone },
                { "code", code }
            };

            var responseContent = Post("/newapi/site/confirmation", couponData).Content;
          
            ParseStatus(responseContent);
        }
    
        /// <summary>
        /// Sends the old username, the code and the session, with username_type set to "phone" or
        /// "email" from isNewUsernamePhone. ParseStatus decides the outcome.
        /// </summary>
        public static void ConfirmChangeUsernameToPhone(string oldUsername, bool isNewUsernamePhone, string code, string sessionId)
        {
            Dictionary<string, string> couponData = new Dictionary<string, string>
            {
                { "old_username", oldUsername },
                { "code", code },
                { "sessionID", sessionId },
                { "username_type", isNewUsernamePhone ? "phone" : "email" }
            };

            var responseContent = Post("/newapi/site/confirmchangeusername", couponData).Content;

            ParseStatus(responseContent);
        }

        /// <summary>
        /// Reads only data.books[0], and purchased is true only when its value is 1. price and ID
        /// are cast to uint, so values above uint.MaxValue wrap, for example 4294967296 becomes 0.
        /// A missing data or books entry, or an empty array, throws UnknownErrorException.
        /// </summary>
        public static CyvirioMediaInfo ParseMediaInfo(string responseContent)
        {
            JSONObject rootList = CyvirioJson.ParseObject(responseContent);
                
            if (CyvirioJson.ContainsKey(rootList, "data"))
            {
                JSONObject dataList = CyvirioJson.ParseObject(CyvirioJson.GetValueAsString(rootList, "data"));
                if (CyvirioJson.ContainsKey(dataList, "books"))
                {
                    JSONObject bookArray = CyvirioJson.ParseArray(CyvirioJson.GetValueAsString(dataList, "books"));
                    if (bookArray.Count > 0)
                    {
                        JSONObject bookObj = CyvirioJson.GetArrayElement(bookArray, 0);
                        return new CyvirioMediaInfo()
                        {
                            title = CyvirioJson.GetValueAsString(bookObj, "title"),
                            author = CyvirioJson.GetValueAsString(bookObj, "author"),
                            price = (uint)CyvirioJson.GetValueAsUint64(bookObj, "price"),
                            purchased = (int)CyvirioJson.GetValueAsUint64(bookObj, "purchased") == 1,
                            mediaId = (uint)CyvirioJson.GetValueAsUint64(bookObj, "ID"),
                        };
                    }
                }
            }

            throw new UnknownErrorException("Xatolik sodir bo'ldi");
        }
        
        /// <summary>
        /// Asks for item 363, or 362 on PC. On mobile, when 363 is not purchased, the reply for 362
        /// replaces it, so a purchase of 362 is reported even when 363 was not bought. mediaId is
        /// whatever the server returned.
        /// </summary>
        public static CyvirioMediaInfo GetMediaInfo(string sessionId)
        {
            int _id = 363;
            if (AlcConfig.isPc) _id = 362;
            
            var responseContent = Get(string.Format("/newapi/site/allbookwithpurchased?sessionID={0}&mediaid={1}", sessionId, _id)).Content;
            var mediaInfo = ParseMediaInfo(responseContent);

            if (!mediaInfo.purchased)
            {
                if (!AlcConfig.isPc){
                    responseContent = Get("/newapi/site/allbookwithpurchased?sessionID=" + sessionId +
                            "&mediaid=" + 362).Content;
                    mediaInfo = ParseMediaInfo(responseContent);
                }
            }
            return mediaInfo;
        }
        
        /// <summary>
        /// Callback version of GetMediaInfo with the same 363-then-362 fallback on mobile. It sets
        /// mediaId to 362 when only the fallback shows a purchase, and to 363 on mobile when 363
        /// itself was purchased. If the first request cannot start, callback(null) runs
        /// synchronously.
        /// </summary>
        public static bool AsyGetMediaInfo(string sessionId, Action<CyvirioMediaInfo> callback)
        {
            int _id = 363;
            if (AlcConfig.isPc) _id = 362;
            
            bool yes = GetAsy(string.Format("/newapi/site/allbookwithpurchased?sessionID={0}&mediaid={1}", sessionId, _id), response =>
            {
                CyvirioMediaInfo mi = ParseMediaInfo(response.Content);
                if (!mi.purchased)
                {
                    if (!AlcConfig.isPc)
                    {
                        GetAsy("/newapi/site/allbookwithpurchased?sessionID=" + sessionId +
                              "&mediaid=" + 362, response2 =>
                        {
                            mi = ParseMediaInfo(response2.Content);
                            if (mi.purchased)
                            {
                                mi.mediaId = 362;
                            }

                            callback(mi);
                        });
                        return;
                    }
                }

                mi.mediaId = 363;
                callback(mi);
            });
            
            if (!yes)
            {
                callback(null);
            }
            
            return yes;
        }

        /// <summary>
        /// The session id comes from CyvirioPaymentListener, not from a parameter.
        /// </summary>
        public static string GetPurcheaseCheckUrl2()
        {
            int _id = 363;
            if (AlcConfig.isPc) _id = 362;
            
            string sessionId = CyvirioPaymentListener.SessionId;
            // The same query as GetMediaInfo's first request, returned as a full URL for the
            // caller to fetch.
            return $"{baseuri}/newapi/site/allbookwithpurchased?sessionID={sessionId}&mediaid={_id}";
        }
        
        /// <summary>
        /// Payment page URL for this platform's item (363, or 362 on PC) and the given session.
        /// </summary>
        public static string GetPurchaseUrl2(string sessionId)
        {
            int _id = 363;
            if (AlcConfig.isPc) _id = 362;
            return $"{baseuri}/newapi/site/payment?sessionID={sessionId}&id={_id}";
        }
    }

    /// <summary>
    /// The default StatusCode of 0 is also the value Get and GetAsy use to report failure.
    /// </summary>
    [Serializable]
    public class CyvirioResponse
    {
        public int StatusCode = 0;
        public string Content = "";
    }
    
    /// <summary>
    /// Shape of a login reply in which sessionID and userID are both strings, with field names
    /// matching the JSON keys for JsonUtility.
    /// </summary>
    [Serializable]
    public class CyvirioLoginResponse
    {
        public string sessionID = null;
        public string userID = null;
    }
    
    [Serializable]
    public class CyvirioLoginResponseHolder
    {
        public string Object = null;
        public CyvirioLoginResponse data = null;
    }

    /// <summary>
    /// Shape of the data part of a status reply, holding status, msg and errcode, with field names
    /// matching the JSON keys.
    /// </summary>
    [Serializable]
    public class CyvirioResponseDataBase
    {
        public string status = null;
        public string msg = null;
        public int errcode = 0;
    }
    
    [Serializable]
    public class CyvirioResponseBase
    {
        public string Object = null;
        public CyvirioResponseDataBase data = null;
    }

    /// <summary>
    /// Returned by SignIn. username is set after parsing, from the trimmed and normalized input.
    /// </summary>
    public class CyvirioSessionInfo
    {
        public string username = "";
        public string sessionId = "";
        public ulong userId;

        /// <summary>
        /// Prints three lines in this order: username, userId and sessionId.
        /// </summary>
        public override string ToString()
        {
            return $"Username: {username}{Environment.NewLine}userId: {userId}{Environment.NewLine}sessionId: {sessionId}";
        }
    }

}
