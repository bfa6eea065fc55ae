/// <summary>
/// Sends one email through SMTP with SSL using the static Settings, optionally attaching a file,
/// and reports the outcome to the caller's callback: on completion through the client's
/// SendCompleted event, or, if setup throws, directly with the exception and a cancelled flag.
/// </summary>
public class MailSender {
	public static MailSender.SmtpSettings Settings = new MailSender.SmtpSettings () {Host = "" , Port = 0 , UserName = "" , Password = ""};
	public static void SendMailSsl02 (string recipient , string subject , string body , string attachmentPath , System.Action<object , System.ComponentModel.AsyncCompletedEventArgs >onCompleted) {
		try {
			System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient (Settings.Host , Settings.Port) {EnableSsl = true , Credentials = new System.Net.NetworkCredential (Settings.UserName , Settings.Password)};
			// Replaces the process-wide certificate check on each call, accepting only
			// certificates with no policy errors.
			System.Net.ServicePointManager.ServerCertificateValidationCallback = ( s , certificate , chain , sslPolicyErrors ) => {
				return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
			};
			System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage (Settings.UserName , recipient);
			message.Subject = subject;
			message.Body = body;
			// A null or empty path skips attaching; a missing file is only logged and the mail
			// still sends.
			if (attachmentPath != null && ! attachmentPath.Equals ("")) {
				if (FileHelper.Exists (attachmentPath)) {
					message.Attachments.Add (new System.Net.Mail.Attachment (FileHelper.OpenRead (attachmentPath) , System.IO.Path.GetFileName (attachmentPath)));
					UnityEngine.Debug.Log ("Log: attached file: " + attachmentPath);
				} else {
					UnityEngine.Debug.Log ("Log: tried to attach file but did not exist: " + attachmentPath);
				}
			}
			client.SendCompleted += new System.Net.Mail.SendCompletedEventHandler (onCompleted.Invoke);
			client.SendAsync (message , "");
			UnityEngine.Debug.Log ("Log: Sending");
		} catch (System.Exception exception) {
			UnityEngine.Debug.LogWarning ("Log sending: " + exception);
			// Setup failures reach the same callback, marked cancelled with the exception as
			// Error.
			onCompleted.Invoke ("" , new System.ComponentModel.AsyncCompletedEventArgs (exception , true , ""));
		}
	}
	public MailSender () {}
	public struct SmtpSettings {
		public string Host;
		public int Port;
		public string UserName;
		public string Password;
	}
}
