/*
 * Signs a user in against the remote service and fills the caller's AuthenticatedUser from the
 * reply. The constructor stores the user and password and clears the user's authenticated flag.
 * PerformWork then posts the credentials, parses the JSON response, copies keys, names and ids
 * onto that user, and refuses guest accounts. Success, cancellation and any thrown error each end
 * in AuthenticationTaskCompleted, which raises onAuthenticationCompleted, on the control's UI
 * thread when the handler belongs to a WinForms control.
 */
using System;
using Cyrivik.APICore.EventArguments;
using Cyrivik.APICore.Objects;
using Cyrivik.APICore.HelperExtensions;
using Cyrivik.APICore.Support;
using Cyrivik.APICore.TypeSafeEnums;
using Cyrivik.APICore.Enums;
using Newtonsoft.Json.Linq;
using Cyrivik.APICore.Properties;
using Cyrivik.APICore.Events;

namespace Cyrivik.APICore.Operations
{
	/// <summary>
	/// Authentication operation class
	/// </summary>
	public class AuthenticationOperation : BaseOperation
	{
		/// <summary>
		/// The space
		/// </summary>
		private string Space = "";
		/// <summary>
		/// The _ user
		/// </summary>
		private readonly AuthenticatedUser _User;
		/// <summary>
		/// The _ password
		/// </summary>
		private readonly string _Password;

		/// <summary>
		/// on authentication completed event handler
		/// </summary>
		public AuthenticationCompletedEventHandler onAuthenticationCompleted;

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthenticationOperation"/> class.
		/// </summary>
		/// <param name="User">The user.</param>
		/// <param name="Password">The password.</param>
		public AuthenticationOperation(ref AuthenticatedUser User, string Password)
			: base(string.Empty)
		{
			TaskType = OperationType.Authenticate;
			_User = User;
			_Password = Password;
			//Ensure the property is clear
			_User.IsAuthenticated = false;
		}

		/// <summary>
		/// Performs the work.
		/// </summary>
		protected override void PerformWork()
		{
			try
			{
				ReportProgress(0);
				//Throw if cancel is requested
				InnerCancelToken.ThrowIfCancellationRequested();
				string Url;
				// If the user already has an API key, it is appended with the common query
				// parameters; otherwise only the bare authentication endpoint is called.
				if (!string.IsNullOrEmpty(_User.APIKey))
					Url = Settings.Default.ServiceBaseURL + Settings.Default.Interface_Authenticaton +
						  Settings.Default.ServiceCommonParams.FormatInvariant(_User.APIKey, Space.ToLower());
				else
					Url = Settings.Default.ServiceBaseURL + Settings.Default.Interface_Authenticaton;

				var Submitter = new PostSubmitter() { Url = Url, Type = PostTypeEnum.Post };
				Submitter.PostItems.Add("username", _User.UserName);
				Submitter.PostItems.Add("password", _Password);

				// Progress is reported at 0 on entry, 50 just before the blocking post and 100
				// once the reply has been parsed.
				ReportProgress(50);
				string Result = Submitter.Post();
				JObject joResp = JObject.Parse(Result);

				ReportProgress(100);
				// A status equal to the fail constant is turned into an exception carrying the
				// server's message, so it reaches subscribers through the Error path below.
				if (string.Compare((string)joResp["status"], Constants._CONST_RESTRESPONSE_STATUS_VALUE_FAIL, false) == 0)
				{
					throw new ApplicationException("Authentication response failed. " + (string)joResp["result"]["message"]);
				}

				// The user record is the first element of the result array. A missing field or a
				// non-numeric id throws here and also ends in the Error path.
				JObject joFetchedUser = (JObject)((JArray)joResp["result"])[0];
				_User.AWSAccessKey = joFetchedUser["aws_access_key"].ToString();
				_User.AWSSecretKey = joFetchedUser["aws_secret_key"].ToString();
				_User.Bucket = joFetchedUser["aws_bucket"].ToString();
				_User.APIKey = (string)joFetchedUser["auth_key"];
				_User.IsAuthenticated = true;
				_User.FirstName = joFetchedUser["first_name"].ToString();
				_User.LastName = joFetchedUser["last_name"].ToString();
				// Any is_guest value other than "0" marks a guest; for example "1" gives true and
				// "0" gives false.
				_User.IsGuest = string.Compare(joFetchedUser["is_guest"].ToString(), "0", false) != 0;
				_User.UserId = int.Parse(joFetchedUser["user_id"].ToString());
				_User.AccountId = int.Parse(joFetchedUser["account_id"].ToString());
				_User.HasPersonalSpace = string.Compare(joFetchedUser["personal_space"].ToString(), "0", false) != 0;
				_User.TimeZone = (string)joFetchedUser["time_zone"];
				_User.IsGuest = string.Compare(joFetchedUser["is_guest"].ToString(), "0", false) != 0;
				if (_User.IsGuest)
				{
					// A guest is refused, so the shared user record keeps no keys and is not
					// authenticated.
					_User.IsAuthenticated = false;
					_User.APIKey = _User.Bucket = _User.AWSAccessKey = _User.AWSSecretKey = null;
					// This is thrown only after the fields are cleared, so the refusal reaches
					// subscribers as an Error result with an unauthenticated user.
					throw new ApplicationException("Application is not available for guests.");
				}

				AuthenticationTaskCompleted(new RemoteOperationEventArg()
				{
					Error = null,
					ResultSource = OperationResultSource.Fresh,
					Status = OperationExitStatus.Success,
					TaskId = TaskId
				}, _User);
			}
			catch (OperationCanceledException ex)
			{
				// Cancellation is caught ahead of the general handler so it is reported as
				// Canceled rather than Error.
				AuthenticationTaskCompleted(new RemoteOperationEventArg()
				{
					Error = ex,
					ResultSource = OperationResultSource.Fresh,
					Status = OperationExitStatus.Canceled,
					TaskId = TaskId
				}, _User);
			}
			catch (Exception ex)
			{
				AuthenticationTaskCompleted(new RemoteOperationEventArg()
				{
					Error = ex,
					ResultSource = OperationResultSource.Fresh,
					Status = OperationExitStatus.Error,
					TaskId = TaskId
				}, _User);
			}
		}

		/// <summary>
		/// Authentications the task completed.
		/// </summary>
		/// <param name="Result">The result.</param>
		/// <param name="CurrentAuthenticatedUser">The current authenticated user.</param>
		protected void AuthenticationTaskCompleted(RemoteOperationEventArg Result, AuthenticatedUser CurrentAuthenticatedUser)
		{
			if (onAuthenticationCompleted != null)
			{
				// Control.Invoke runs the handler on the control's UI thread and blocks this
				// worker until the handler returns; any other target is called directly on the
				// worker thread.
				if (onAuthenticationCompleted.Target is System.Windows.Forms.Control)
				{
					System.Windows.Forms.Control frm = onAuthenticationCompleted.Target as System.Windows.Forms.Control;
					frm.Invoke(onAuthenticationCompleted, Result, CurrentAuthenticatedUser);
				}
				else
				{
					onAuthenticationCompleted(Result, CurrentAuthenticatedUser);
				}
				// Status is set to Completed only when a handler was attached.
				Status = OperationRunningStatus.Completed;
			}
		}
	}
}
