using System;
using System.Reflection;
using WindowsFormsApplication.Properties;
using Xunit;

namespace WindowsFormsApplication.Tests
{
    // The rules the watch rests on: what route print counts, and which addresses stand for the VPN.
    public class RuleTests : Ui
    {
        public override void Dispose()
        {
            base.Dispose();
            Run("ip", "route del 0.0.0.0/1");
        }

        [Fact]
        public void CheckrouteCountsTheHalfDefaultRouteAndTheNetworkFilter()
        {
            Vpn("up");
            using (Form1 form = new Form1())
            {
                Call(form, "checkroute");
                // With no half-default route and no network filter, checkroute finds nothing and
                // routesbool stays false.
                Assert.Equal(0, Get<int>(form, "vnresult"));
                Assert.False(Get<bool>(form, "routesbool"));

                Run("ip", "route add 0.0.0.0/1 via 10.8.0.1 dev vpn0");
                // With the route added and netfilter set to the VPN network, getvn2 and getvn3
                // must each find 1 and vnresult must come to 2.
                Settings.Default.netfilter = "10.8.0.0";
                Call(form, "checkroute");
                Assert.Equal(1, Get<int>(form, "getvn2"));
                Assert.Equal(1, Get<int>(form, "getvn3"));
                Assert.Equal(2, Get<int>(form, "vnresult"));
                Assert.True(Get<bool>(form, "routesbool"));
            }
        }

        [Fact]
        public void TheVpnIsOnlineWithASecondAddressAndGetIP2ReadsIt()
        {
            using (Form1 form = new Form1())
            {
                Vpn("down");
                form.CheckVpnOnline();
                Call(form, "GetIP2");
                Assert.False(Get<bool>(form, "vpnonline"));
                // When the link is down, GetIP2 must leave GetIP2s empty rather than keep an older
                // address.
                Assert.Equal("", Get<string>(form, "GetIP2s"));

                Vpn("up");
                form.CheckVpnOnline();
                Call(form, "GetIP2");
                Assert.True(Get<bool>(form, "vpnonline"));
                Assert.Equal("10.8.0.2", Get<string>(form, "GetIP2s"));

                Run("ip", "route add 0.0.0.0/1 via 10.8.0.1 dev vpn0");
                form.CheckVpnOnline();
                // Adding the half-default route through vpn0 must flip vpnonline back to false
                // even though the link is still up.
                Assert.False(Get<bool>(form, "vpnonline"));
            }
        }

        [Fact]
        public void AnAddressChangeIsFlaggedWithTheLanAndTheVpnUp()
        {
            FieldInfo changed = typeof(Form1).GetField("nchangebool", BindingFlags.Static | BindingFlags.NonPublic);
            Vpn("up");
            // AddressChangedCallback is static, so it is invoked through reflection with a null
            // sender.
            typeof(Form1).GetMethod("AddressChangedCallback", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { null, EventArgs.Empty });
            Assert.True((bool)changed.GetValue(null));
            // nchangebool is static and outlives the form, so it is reset here to keep it from
            // leaking into other tests.
            changed.SetValue(null, false);
        }

        [Fact]
        public void ReverseTakesTheLanAddressAsTheOneBeforeTheVpn()
        {
            Vpn("up");
            using (Form1 form = new Form1())
            {
                Call(form, "GetIP1");
                Assert.Equal("10.8.0.2", Get<string>(form, "GetIP1s"));

                Settings.Default.reverse = true;
                Call(form, "GetIP1");
                Assert.Equal("10.0.2.15", Get<string>(form, "GetIP1s"));
            }
        }
    }
}
