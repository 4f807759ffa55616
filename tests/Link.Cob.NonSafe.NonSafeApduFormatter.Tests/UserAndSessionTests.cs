/*
 * Checks the session, transaction, login and user-management commands of the non-safe APDU
 * formatter. Each test compares the request a formatter forms with a frame built by the Frames
 * helpers, then feeds that formatter a hand-built answer and reads the parsed values. CreateApdu
 * is always called before Frames.Parse on the same formatter, and two-step commands use one
 * formatter for both formations. The private helpers build the shared credential parameters,
 * password hashes, session and user-list answers, and a path that asserts a parse failure. Answer
 * codes are the request code with the high bit set, so 0x0001 is answered by 0x8001.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using Xunit;

namespace Link.Cob.NonSafe.NonSafeApduFormatter.Tests
{
    public class UserAndSessionTests
    {
        /// <summary>
        /// Six bytes placed in the session answers and expected back unchanged as
        /// ActiveMasterCcbUdId.
        /// </summary>
        private static readonly byte[] MASTER_UDID = { 1, 2, 3, 4, 5, 6 };
        /// <summary>
        /// Seven bytes placed after the config user name in session answers; the close test expects
        /// them back byte for byte as ConfigVersionTimeStamp.
        /// </summary>
        private static readonly byte[] TIME_STAMP = { 12, 31, 0xE9, 0x07, 23, 59, 58 };

        /// <summary>
        /// Expected password field: SHA-256 over the UTF-16 little-endian bytes that
        /// Encoding.Unicode yields, always 32 bytes long; the key test also uses it to derive the
        /// AES key.
        /// </summary>
        private static byte[] Hash(string password)
        {
            return SHA256.HashData(Encoding.Unicode.GetBytes(password));
        }

        /// <summary>
        /// Parsed user names keep their NUL padding up to MAX_USER_NAME_SIZE_IN_CHAR characters, so
        /// expected names are padded the same way; PadRight leaves a name at or over that length
        /// unchanged.
        /// </summary>
        private static string Padded(string name)
        {
            return name.PadRight(ChannelStaticInfo.MAX_USER_NAME_SIZE_IN_CHAR, '\0');
        }

        /// <summary>
        /// Base parameters for the credential commands are user "admin" and password "secret". Any
        /// extra key and value pairs follow in the order given, for example
        /// Credentials(CcbCommandParameters.OLD_PASSWORD, "old").
        /// </summary>
        private static IDataProvider Credentials(params object[] more)
        {
            return Frames.Parameters(new object[] { CcbCommandParameters.USERNAME, "admin", CcbCommandParameters.PASSWORD, "secret" }.Concat(more).ToArray());
        }

        /// <summary>Request of a session command: application id 100, the user "admin" and the password field.</summary>
        private static byte[] CredentialsRequest(ushort commandCode, byte[] password)
        {
            // BitConverter.GetBytes(100) gives the four bytes of the int in the platform's byte
            // order. The password argument is either the plain hash or its encrypted form, so one
            // builder serves both open cases and the kill request.
            return Frames.Concat(Frames.Request(commandCode), BitConverter.GetBytes(100), Frames.UserName("admin"), password);
        }

        /// <summary>Session details answer: application id, master UDID, config version (user "config") and the session's user.</summary>
        private static List<byte> SessionAnswer(ushort commandCode, string userName)
        {
            // After the leading result byte 0, the fields match what the tests assert: config
            // counter bytes 5 and 0, channel type 3, channel id 9, access level 2, the session
            // user name, then source address 0x44.
            return Frames.Response(commandCode, Frames.Concat((byte)0, BitConverter.GetBytes(100), MASTER_UDID, Frames.UserName("config"),
                TIME_STAMP, (byte)5, (byte)0, (byte)3, (byte)9, (byte)2, Frames.UserName(userName), (byte)0x44));
        }

        /// <summary>
        /// Builds a user-list answer: result byte 0, the total user count as one byte, then each
        /// name followed by a role byte of index % 3. The first three roles are 0, 1 and 2, and the
        /// fourth wraps to 0; the total is cast to a byte, so counts above 255 wrap.
        /// </summary>
        private static List<byte> UserList(ushort commandCode, int total, params string[] names)
        {
            List<byte> data = new List<byte> { 0, (byte)total };
            for (int index = 0; index < names.Length; index++)
            {
                data.AddRange(Frames.UserName(names[index]));
                data.Add((byte)(index % 3));
            }
            // The whole answer is wrapped by WithCrc32, so the list commands are the ones whose
            // answers carry a CRC here.
            return Frames.WithCrc32(Frames.Response(commandCode, data.ToArray()));
        }

        /// <summary>
        /// Checks the table in USER_DATA: three columns named UID, User Name and Role, the names in
        /// order with NUL padding, and the roles as strings. It also checks the SEND_NEXT value,
        /// which is true in the paging test while users remain beyond the current page.
        /// </summary>
        private static void AssertUsers(IDataProvider parsed, bool sendNext, params string[] names)
        {
            DataTable table = (DataTable)parsed[CommandResponseDesc.USER_DATA];
            Assert.Equal(new[] { "UID", "User Name", "Role" }, table.Columns.Cast<DataColumn>().Select(column => column.ColumnName));
            Assert.Equal(names.Select(Padded), table.Rows.Cast<DataRow>().Select(row => (string)row[1]));
            // Roles are recomputed from each name's place in this array; this matches UserList
            // because both count from zero over the same slice.
            Assert.Equal(names.Select((name, index) => (index % 3).ToString()), table.Rows.Cast<DataRow>().Select(row => (string)row[2]));
            Assert.Equal(sendNext, parsed["SEND_NEXT"]);
        }

        /// <summary>
        /// Shared failure path. It forms the request first, following the create-then-parse order
        /// of every test, then parses the given answer and asserts the parse reports failure. It
        /// returns the parsed values so the caller can check result types and codes.
        /// </summary>
        private static IDataProvider Rejected(LinkCommandType command, IDataProvider parameters, CommandFormationType formation, List<byte> response)
        {
            INonSafeApduFormatter formatter = Frames.Formatter(command, parameters);
            formatter.CreateApdu(formation);
            IDataProvider parsed = Frames.Parse(formatter, formation, response, out bool ok);
            Assert.False(ok);
            return parsed;
        }

        [Fact]
        public void SessionOpenSendsTheHashPlainOrEncryptedWithTheKeyAndParsesTheSession()
        {
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.SessionOpen, Credentials());

            // Without RANDOM_KEY, the 32-byte hash of "secret" goes out unchanged after the
            // application id and user name.
            Assert.Equal(CredentialsRequest(0x0001, Hash("secret")),
                formatter.CreateApdu(CommandFormationType.GENERAL).ToArray());

            // 0x8001 answers request 0x0001, and this answer names "admin" as the session user.
            List<byte> response = SessionAnswer(0x8001, "admin");
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, response, out bool ok);
            Assert.True(ok);
            ObjectDetailsForSessionManager session = (ObjectDetailsForSessionManager)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(Frames.SESSION, session.SessionId);
            Assert.Equal(MASTER_UDID, session.ActiveMasterCcbUdId);
            Assert.Equal("config", Frames.Text(session.ConfigVersionUserName));
            Assert.Equal("admin", Frames.Text(session.UserName));
            Assert.Equal(2, session.UserAccessLevel);
            Assert.Equal(0x44, session.SourceAddress);

            // RANDOM_KEY holds "k3y" in the form that CredentialsEncryptionUtility.Encrypt gives;
            // with it, the request must carry an encrypted hash instead of the plain one.
            IDataProvider withKey = Credentials(CcbCommandParameters.RANDOM_KEY, CredentialsEncryptionUtility.Encrypt("k3y"));
            List<byte> request = Frames.Formatter(LinkCommandType.SessionOpen, withKey).CreateApdu(CommandFormationType.GENERAL);

            using Aes aes = Aes.Create();
            // The key is the SHA-256 of "k3y", 32 bytes, so this is AES-256. ECB without padding
            // fits the 32-byte hash, which is exactly two 16-byte blocks, and the ciphertext keeps
            // that length.
            aes.Key = Hash("k3y");
            byte[] encryptedHash = aes.EncryptEcb(Hash("secret"), PaddingMode.None);
            // Guards the next comparison: if encryption left the hash unchanged, the request check
            // could not tell the encrypted path from the plain one.
            Assert.NotEqual(Hash("secret"), encryptedHash);
            Assert.Equal(CredentialsRequest(0x0001, encryptedHash), request.ToArray());
        }

        [Fact]
        public void SessionCloseSendsItsCodeAndParsesTheConfigVersion()
        {
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.SessionClose, Frames.Parameters());

            // SessionClose takes no parameters, and its request is the bare 0x0002 frame.
            Assert.Equal(Frames.Request(0x0002), formatter.CreateApdu(CommandFormationType.GENERAL).ToArray());

            // The close answer holds only the config version part: user name, time stamp, counter
            // 5 and 0, channel type 3 and channel id 9.
            List<byte> response = Frames.Response(0x8002, Frames.Concat((byte)0, Frames.UserName("config"), TIME_STAMP, (byte)5, (byte)0, (byte)3, (byte)9));
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, response, out bool ok);
            Assert.True(ok);
            ObjectDetailsForSessionManager session = (ObjectDetailsForSessionManager)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(Frames.SESSION, session.SessionId);
            Assert.Equal("config", Frames.Text(session.ConfigVersionUserName));
            Assert.Equal(TIME_STAMP, session.ConfigVersionTimeStamp);
            // The counter comes back as its two raw bytes, not as a number.
            Assert.Equal(new byte[] { 5, 0 }, session.ConfigVersionCounter);
            Assert.Equal(3, session.ConfigVersionChannelType);
            Assert.Equal(9, session.ConfigVersionChannelId);
        }

        [Fact]
        public void SessionKillSendsTheCredentialsAndParsesTheSession()
        {
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.SessionKill, Credentials());

            // SessionKill sends the same layout as SessionOpen, only with code 0x0003.
            Assert.Equal(CredentialsRequest(0x0003, Hash("secret")),
                formatter.CreateApdu(CommandFormationType.GENERAL).ToArray());

            // The answer names "other", so the parsed user name comes from the answer, not from
            // the "admin" in the parameters.
            List<byte> response = SessionAnswer(0x8003, "other");
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, response, out bool ok);
            Assert.True(ok);
            ObjectDetailsForSessionManager session = (ObjectDetailsForSessionManager)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(BitConverter.GetBytes(100), session.ApplicationId);
            Assert.Equal(MASTER_UDID, session.ActiveMasterCcbUdId);
            Assert.Equal("config", Frames.Text(session.ConfigVersionUserName));
            Assert.Equal(2, session.UserAccessLevel);
            Assert.Equal("other", Frames.Text(session.UserName));
            Assert.Equal(0x44, session.SourceAddress);
        }

        [Fact]
        public void RefreshSessionSendsItsCodeAndAcceptsTheAnswer()
        {
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.RefreshSession, Frames.Parameters());

            Assert.Equal(Frames.Request(0x005C), formatter.CreateApdu(CommandFormationType.GENERAL).ToArray());

            // Result byte 0 is read as success and reported as CMD_SUCCESS.
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, Frames.Response(0x805C, 0), out bool ok);
            Assert.True(ok);
            Assert.Equal(CommandResponseCode.CMD_SUCCESS, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void TransactionOpenGivesTheNewIdAndTransactionCloseClosesIt()
        {
            INonSafeApduFormatter open = Frames.Formatter(LinkCommandType.TransactionOpen, Frames.Parameters());
            Assert.Equal(Frames.Request(0x0004), open.CreateApdu(CommandFormationType.GENERAL).ToArray());
            List<byte> opened = Frames.Response(0x8004, 0);
            // Index 1 of the open answer is set to 0x08, and that value comes back as a byte in
            // PARSED_DATA as the new transaction id.
            opened[1] = 0x08;
            IDataProvider parsed = Frames.Parse(open, CommandFormationType.GENERAL, opened, out bool ok);
            Assert.True(ok);
            Assert.Equal((byte)0x08, parsed[CommandResponseDesc.PARSED_DATA]);

            INonSafeApduFormatter close = Frames.Formatter(LinkCommandType.TransactionClose, Frames.Parameters());
            Assert.Equal(Frames.Request(0x0005), close.CreateApdu(CommandFormationType.GENERAL).ToArray());
            parsed = Frames.Parse(close, CommandFormationType.GENERAL, Frames.Response(0x8005, 0), out ok);
            Assert.True(ok);
            // Closing reports Frames.TRANSACTION as its parsed data.
            Assert.Equal(Frames.TRANSACTION, parsed[CommandResponseDesc.PARSED_DATA]);
        }

        [Fact]
        public void NscLoginGivesTheAccessLevelAndNscLogoutLogsOut()
        {
            INonSafeApduFormatter login = Frames.Formatter(LinkCommandType.NscLogin, Credentials());
            // NscLogin carries no application id: the frame is the request header, then the padded
            // user name, then the 32-byte hash.
            Assert.Equal(Frames.Concat(Frames.Request(0x0C01), Frames.UserName("admin"), Hash("secret")), login.CreateApdu(CommandFormationType.GENERAL).ToArray());
            // Answer bytes 0 and 3 mean result 0 followed by access level 3, which is read into
            // the "Response" entry as an int.
            IDataProvider parsed = Frames.Parse(login, CommandFormationType.GENERAL, Frames.Response(0x8C01, 0, 3), out bool ok);
            Assert.True(ok);
            Assert.Equal(3, parsed["Response"]);

            INonSafeApduFormatter logout = Frames.Formatter(LinkCommandType.NscLogout, Frames.Parameters());
            Assert.Equal(Frames.Request(0x0C02), logout.CreateApdu(CommandFormationType.GENERAL).ToArray());
            parsed = Frames.Parse(logout, CommandFormationType.GENERAL, Frames.Response(0x8C02, 0), out ok);
            Assert.True(ok);
            // Logout success is reported as CommandResponseCode.OK, while refresh uses CMD_SUCCESS
            // and delete uses Success; each command's success value is pinned separately.
            Assert.Equal(CommandResponseCode.OK, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void AddUserRequestsWaitsAndConfirmsTheUser()
        {
            // PARAMETER_ID carries the role for AddUserReq.
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.AddUserReq, Credentials(CcbCommandParameters.PARAMETER_ID, UserRoles.USER_SPV));

            // The creation request puts the name first, then the role as one byte, then the
            // password hash.
            Assert.Equal(Frames.Concat(Frames.Request(0x0014), Frames.UserName("admin"), (byte)UserRoles.USER_SPV, Hash("secret")),
                formatter.CreateApdu(CommandFormationType.MODULE_CREATION_REQ).ToArray());
            // Result byte 1 followed by 3 makes the parser report a delay of 3 times WAIT_CYCLE,
            // so the second byte counts cycles.
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.MODULE_CREATION_REQ, Frames.Response(0x8014, 1, 3), out bool ok);
            Assert.True(ok);
            Assert.Equal(3 * CcbCommandParameters.WAIT_CYCLE, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);

            // The same formatter forms the confirmation request 0x0015 with no payload.
            Assert.Equal(Frames.Request(0x0015), formatter.CreateApdu(CommandFormationType.MODULE_CONFIRMATION_REQ).ToArray());
            parsed = Frames.Parse(formatter, CommandFormationType.MODULE_CONFIRMATION_REQ,
                Frames.Response(0x8015, Frames.Concat((byte)0, Frames.UserName("admin"), (byte)2)), out ok);
            Assert.True(ok);
            // The confirmed user name comes back NUL-padded, and role 2 comes back as an int.
            Assert.Equal(Padded("admin"), parsed[CommandResponseDesc.USER_NAME]);
            Assert.Equal(2, parsed[CommandResponseDesc.USER_ROLE]);
        }

        [Fact]
        public void DeleteUserRequestsWaitsAndFetchesTheResult()
        {
            // Only USERNAME is given to delete a user.
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.DeleteUserReq, Frames.Parameters(CcbCommandParameters.USERNAME, "bob"));

            Assert.Equal(Frames.Concat(Frames.Request(0x0016), Frames.UserName("bob")), formatter.CreateApdu(CommandFormationType.CreateAPDU).ToArray());
            // As with adding a user, bytes 1 and 2 give a delay of 2 * WAIT_CYCLE before the
            // NextAPDU step.
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.CreateAPDU, Frames.Response(0x8016, 1, 2), out bool ok);
            Assert.True(ok);
            Assert.Equal(2 * CcbCommandParameters.WAIT_CYCLE, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);

            // The NextAPDU step fetches the outcome with the bare 0x0017 frame.
            Assert.Equal(Frames.Request(0x0017), formatter.CreateApdu(CommandFormationType.NextAPDU).ToArray());
            parsed = Frames.Parse(formatter, CommandFormationType.NextAPDU, Frames.Response(0x8017, 0), out ok);
            Assert.True(ok);
            Assert.Equal(CommandResponseCode.Success, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
        }

        [Fact]
        public void WritePasswordSendsBothHashesWaitsAndFetchesTheUser()
        {
            // OLD_PASSWORD is added, and the request puts the old hash before the new "secret"
            // hash.
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.WritePasswordReq, Credentials(CcbCommandParameters.OLD_PASSWORD, "old"));

            Assert.Equal(Frames.Concat(Frames.Request(0x0018), Frames.UserName("admin"), Hash("old"), Hash("secret")),
                formatter.CreateApdu(CommandFormationType.COMPLETE_APDU).ToArray());
            // Bytes 1 and 4 give a delay of four wait cycles before the fetch step.
            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.COMPLETE_APDU, Frames.Response(0x8018, 1, 4), out bool ok);
            Assert.True(ok);
            Assert.Equal(4 * CcbCommandParameters.WAIT_CYCLE, parsed[CommandResponseDesc.CMD_WAITDELAY_TIME]);

            Assert.Equal(Frames.Request(0x0019), formatter.CreateApdu(CommandFormationType.FETCH_RESPONSE_APDU).ToArray());
            parsed = Frames.Parse(formatter, CommandFormationType.FETCH_RESPONSE_APDU,
                Frames.Response(0x8019, Frames.Concat((byte)0, Frames.UserName("admin"))), out ok);
            Assert.True(ok);
            // The fetched user name becomes PARSED_DATA with its NUL padding kept.
            Assert.Equal(Padded("admin"), parsed[CommandResponseDesc.PARSED_DATA]);
        }

        [Fact]
        public void GetUsersGivesTenUsersAndGetUsersNextListTheRest()
        {
            // Twelve names, "user1" to "user12", two more than the ten users on one page.
            string[] names = Enumerable.Range(1, 12).Select(number => "user" + number).ToArray();

            INonSafeApduFormatter first = Frames.Formatter(LinkCommandType.GetUsersReq, Frames.Parameters());
            // The GetUsers request is itself CRC32-wrapped, unlike the session commands; both
            // sides are compared as lists because CreateApdu returns a list.
            Assert.Equal(Frames.WithCrc32(Frames.Request(0x002E).ToList()), first.CreateApdu(CommandFormationType.GENERAL));
            // The first answer carries all twelve records with total 12, yet only the first ten
            // reach the table, and SEND_NEXT is true.
            IDataProvider parsed = Frames.Parse(first, CommandFormationType.GENERAL, UserList(0x802E, 12, names), out bool ok);
            Assert.True(ok);
            AssertUsers(parsed, true, names.Take(10).ToArray());

            // NscGetNextUsers uses a separate formatter with request 0x005A.
            INonSafeApduFormatter next = Frames.Formatter(LinkCommandType.NscGetNextUsers, Frames.Parameters());
            Assert.Equal(Frames.WithCrc32(Frames.Request(0x005A).ToList()), next.CreateApdu(CommandFormationType.GENERAL));
            // The second page holds user11 and user12 under the same total of 12, so SEND_NEXT is
            // false; their roles restart at 0 because UserList counts from the start of the slice.
            parsed = Frames.Parse(next, CommandFormationType.GENERAL, UserList(0x805A, 12, names.Skip(10).ToArray()), out ok);
            Assert.True(ok);
            AssertUsers(parsed, false, names.Skip(10).ToArray());
        }

        [Fact]
        public void ResponsesWithAWrongCrcOrFromAnotherSessionAreRejected()
        {
            List<byte> badCrc = UserList(0x802E, 1, "user1");
            // Inverting every bit of the last byte of the CRC-wrapped answer makes the CRC check
            // fail.
            badCrc[badCrc.Count - 1] ^= 0xFF;
            IDataProvider parsed = Rejected(LinkCommandType.GetUsersReq, Frames.Parameters(), CommandFormationType.GENERAL, badCrc);
            // GetUsersReq reports this failure as COMMAND_APDU_CRC_ERR, while NscGetNextUsers
            // below reports CRC; each is pinned separately.
            Assert.Equal(CommandResponseResult.COMMAND_APDU_CRC_ERR, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
            badCrc = UserList(0x805A, 11, "user11");
            badCrc[badCrc.Count - 1] ^= 0xFF;
            parsed = Rejected(LinkCommandType.NscGetNextUsers, Frames.Parameters(), CommandFormationType.GENERAL, badCrc);
            Assert.Equal(CommandResponseResult.CRC, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);

            List<byte> otherSession = Frames.Response(0x8004, 0);
            // Byte 0 of the transaction answer is set to 0x22 so the answer claims another
            // session; the rejected open leaves PARSED_DATA null.
            otherSession[0] = 0x22;
            parsed = Rejected(LinkCommandType.TransactionOpen, Frames.Parameters(), CommandFormationType.GENERAL, otherSession);
            Assert.Equal(CommandResponseResult.REQUEST_FAILED, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
            Assert.Null(parsed[CommandResponseDesc.PARSED_DATA]);
            otherSession = Frames.Response(0x8005, 0);
            otherSession[0] = 0x22;
            parsed = Rejected(LinkCommandType.TransactionClose, Frames.Parameters(), CommandFormationType.GENERAL, otherSession);
            // TransactionClose reports the same case as PAUSED.
            Assert.Equal(CommandResponseResult.PAUSED, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
        }

        [Fact]
        public void FailingResultCodesAreReported()
        {
            // One parameter set holds every field any command in the table needs, so it serves all
            // cases.
            IDataProvider user = Credentials(CcbCommandParameters.PARAMETER_ID, UserRoles.USER_SPV, CcbCommandParameters.OLD_PASSWORD, "old");
            (LinkCommandType Command, CommandFormationType Formation, ushort Code, object ResultType)[] cases =
            {
                (LinkCommandType.SessionOpen, CommandFormationType.GENERAL, 0x8001, CommandResponseResult.CmdRespError),
                (LinkCommandType.SessionClose, CommandFormationType.GENERAL, 0x8002, null),
                (LinkCommandType.SessionKill, CommandFormationType.GENERAL, 0x8003, null),
                (LinkCommandType.RefreshSession, CommandFormationType.GENERAL, 0x805C, CommandResponseResult.COMMAND_FAILED),
                (LinkCommandType.NscLogin, CommandFormationType.GENERAL, 0x8C01, CommandResponseResult.COMMAND_FAILED),
                (LinkCommandType.NscLogout, CommandFormationType.GENERAL, 0x8C02, CommandResponseResult.CommandFailure),
                (LinkCommandType.AddUserReq, CommandFormationType.MODULE_CREATION_REQ, 0x8014, CommandResponseResult.INVALID_RESPONSECODE),
                (LinkCommandType.DeleteUserReq, CommandFormationType.CreateAPDU, 0x8016, CommandResponseResult.CommandExecutionFailure),
                (LinkCommandType.WritePasswordReq, CommandFormationType.COMPLETE_APDU, 0x8018, CommandResponseResult.UnknownServerError),
            };
            foreach (var failing in cases)
            {
                // Each answer has result byte 5 followed by 0. Every command must report 5 as its
                // response code, its own result type (null for SessionClose and SessionKill) and
                // no parsed data.
                IDataProvider parsed = Rejected(failing.Command, user, failing.Formation, Frames.Response(failing.Code, 5, 0));
                Assert.Equal(5, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
                Assert.Equal(failing.ResultType, parsed[CommandResponseDesc.CMD_RESULT_TYPE]);
                Assert.Null(parsed[CommandResponseDesc.PARSED_DATA]);
            }
            // Result byte 5 in a correctly CRC-wrapped list answer still fails the parse and
            // leaves USER_DATA null.
            IDataProvider users = Rejected(LinkCommandType.GetUsersReq, Frames.Parameters(), CommandFormationType.GENERAL, Frames.WithCrc32(Frames.Response(0x802E, 5)));
            Assert.Equal(5, users[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Null(users[CommandResponseDesc.USER_DATA]);
        }

        [Fact]
        public void AnswersToAnotherCommandAreRejected()
        {
            // 0x8003 is the SessionKill answer code, so SessionOpen rejects it and puts
            // CmdRespInvalidCmdCode in the response code entry.
            IDataProvider parsed = Rejected(LinkCommandType.SessionOpen, Credentials(), CommandFormationType.GENERAL, Frames.Response(0x8003, 0));
            Assert.Equal(CommandResponseResult.CmdRespInvalidCmdCode, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            // 0x8017 answers the NextAPDU step of DeleteUser, so it is refused at the CreateAPDU
            // step with UnidentifiedResponse.
            parsed = Rejected(LinkCommandType.DeleteUserReq, Frames.Parameters(CcbCommandParameters.USERNAME, "bob"), CommandFormationType.CreateAPDU, Frames.Response(0x8017, 0));
            Assert.Equal(CommandResponseCode.UnidentifiedResponse, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);

            // NscLogin refuses the logout code 0x8C02 with COMMAND_ERROR even though payload 3
            // would be a valid level, and "Response" stays null.
            parsed = Rejected(LinkCommandType.NscLogin, Credentials(), CommandFormationType.GENERAL, Frames.Response(0x8C02, 0, 3));
            Assert.Equal(CommandResponseCode.COMMAND_ERROR, parsed[CommandResponseDesc.CMD_RESPONSE_CODE]);
            Assert.Null(parsed["Response"]);
        }
    }
}
