using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Link.Cob.LinkInterfaces;
using Link.Cob.NonSafe.Utility;
using Xunit;

namespace Link.Cob.NonSafe.NonSafeApduFormatter.Tests
{
    public class SessionTests
    {
        private static readonly byte[] MASTER_UDID = { 1, 2, 3, 4, 5, 6 };

        private static List<byte> SessionOpenResponse(byte result)
        {
            return Frames.Response(0x8001, Frames.Concat(result, BitConverter.GetBytes(100), MASTER_UDID,
                Frames.UserName("config"), new byte[] { 12, 31, 0xE9, 0x07, 23, 59, 58 }, (byte)5, (byte)0, (byte)3, (byte)9,
                (byte)2, Frames.UserName("admin"), (byte)0x44));
        }

        [Fact]
        public void SessionOpenSendsHashedPasswordAndParsesTheSession()
        {
            IDataProvider parameters = Frames.Parameters(CcbCommandParameters.USERNAME, "admin", CcbCommandParameters.PASSWORD, "secret");
            INonSafeApduFormatter formatter = Frames.Formatter(LinkCommandType.SessionOpen, parameters);

            List<byte> request = formatter.CreateApdu(CommandFormationType.GENERAL);

            byte[] hash = SHA256.HashData(Encoding.Unicode.GetBytes("secret"));
            Assert.Equal(Frames.Concat(Frames.SESSION, Frames.TRANSACTION, (byte)0x01, (byte)0x00, BitConverter.GetBytes(100), Frames.UserName("admin"), hash), request.ToArray());

            IDataProvider parsed = Frames.Parse(formatter, CommandFormationType.GENERAL, SessionOpenResponse(0), out bool ok);
            Assert.True(ok);
            ObjectDetailsForSessionManager session = (ObjectDetailsForSessionManager)parsed[CommandResponseDesc.PARSED_DATA];
            Assert.Equal(Frames.SESSION, session.SessionId);
            Assert.Equal(MASTER_UDID, session.ActiveMasterCcbUdId);
            Assert.Equal("config", Frames.Text(session.ConfigVersionUserName));
            Assert.Equal("admin", Frames.Text(session.UserName));
            Assert.Equal(2, session.UserAccessLevel);
            Assert.Equal(0x44, session.SourceAddress);
        }
    }
}
