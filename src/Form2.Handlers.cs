/*
 * Handlers for the settings form. They copy text box values into Properties.Settings, store
 * credentials encrypted with EncryptC.Encryption and Base64, switch pages by calling hide and
 * showing one group box, and report choices to the owner through passControl with small integer
 * codes. button9_Click is the save path: it ends by saving all settings and closing the form. Most
 * other handlers save immediately on each change, and the network pages list adapters, probe a
 * host with a one-hop ping and read a public address over HTTP.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using WindowsFormsApplication.Properties;

namespace WindowsFormsApplication
{
	public partial class Form2
	{
		/// <summary>
		/// Saves the form. It warns once when detdef is off and no vpnip is stored, then sets
		/// detdef so the warning does not come back. DNS text goes to predns or predns2 by OS
		/// version. Exceptions in the credential block are swallowed, and the final Save and Close
		/// run regardless.
		/// </summary>
		private void button9_Click(object sender, EventArgs e)
		{
			if (!Settings.Default.detdef && Settings.Default.vpnip.Length == 0)
			{
				MessageBox.Show(b.f("H4sIAAAAAAAEALWX26+TRhTAHy3yJxg3hoQblzYIVIZWunTdeuPaAq5gLUsvEKW1dHfbsmQFXCPf/c24/b6e"), b.f("7262KbD4OaEkFW6IH/Q86wKi98uMxWE="));

				// set it so this runs only once.
				Settings.Default.detdef = true;
				Settings.Default.Save();
			}

			if (Environment.OSVersion.Version.Major >= 6) // greater than windows xp
			{
				Settings.Default.predns = textBox8.Text;
			}
			else
			{
				// Windows XP
				Settings.Default.predns2 = textBox8.Text;
			}

			// DNS
			Settings.Default.altdns = textBox3.Text;

			// public ip url
			Settings.Default.verurl1 = textBox9.Text;
			Settings.Default.verurl2 = textBox10.Text;

			// Check if connecting to RRAS					
			try
			{
				if (!Settings.Default.customvpnb)
				{
					if (Settings.Default.ras)
					{
						// In ras mode, user and password receive Base64 ciphertext; an empty box
						// stores a fixed value instead of encrypting nothing.
						Settings.Default.vpntl = b.f("H4sIAAAAAAAEAHO0tLTUNTJPLatMVUjLz1dITc5ITVFIrwSbX5yfk6pQWJpaUlmQWpSfWJIJAGYta9g6AAAA");

						// user
						if (textBox5.Text.Length > 0)
						{
							//Encrypted 
							byte[] EncodedPassword = User32.EncryptC.Encryption(textBox5.Text, b.f("uNtg5lKsqZyrelGG9yS30VWXryTdoBIN"));
							String encrypt = System.Convert.ToBase64String(EncodedPassword);
							Settings.Default.user = encrypt;
						}
						else
						{
							Settings.Default.user = b.f("1vkbGBe5H2PpmjPaoIDukF==");
						}
						// password
						if (textBox6.Text.Length > 0)
						{
							//Encrypted 
							byte[] EncodedPassword = User32.EncryptC.Encryption(textBox6.Text, b.f("uNtg5lKsqZyrelGG9yS30VWXryTdoBIN"));
							String encrypt = System.Convert.ToBase64String(EncodedPassword);
							Settings.Default.password = encrypt;
						}
						else
						{
							Settings.Default.password = b.f("1vkbGBe5H2PpmjPaoIDukF==");
						}
					}
					else
					{
						// A length is never negative, so this block runs for any text outside ras
						// mode.
						if (textBox5.Text.Length >= 0)
						{
							// Set Text into System DefaultValue 
							Settings.Default.vpnuser = textBox5.Text;
							Settings.Default.vpnpass = textBox6.Text;

							// writepasstxt runs while vpnuser and vpnpass still hold plain text;
							// the lines below then overwrite them with ciphertext.
							writepasstxt();

							////////////////////////////////////////////////////////////
							//  Encrypted user and pass
							////////////////////////////////////////////////////////////
							// username
							if (textBox5.Text.Length > 0)
							{
								//Encrypted 
								byte[] EncodedPassword = User32.EncryptC.Encryption(textBox5.Text, b.f("uNtg5lKsqZyrelGG9yS30VWXryTdoBIN"));
								String encrypt = System.Convert.ToBase64String(EncodedPassword);
								Settings.Default.vpnuser = encrypt;
							}
							else
							{
								Settings.Default.vpnuser = b.f("1vkbGBe5H2PpmjPaoIDukF==");
							}
							// password
							if (textBox6.Text.Length > 0)
							{
								//Encrypted 
								byte[] EncodedPassword = User32.EncryptC.Encryption(textBox6.Text, b.f("uNtg5lKsqZyrelGG9yS30VWXryTdoBIN"));
								String encrypt = System.Convert.ToBase64String(EncodedPassword);
								Settings.Default.vpnpass = encrypt;
							}
							else
							{
								Settings.Default.vpnpass = b.f("1vkbGBe5H2PpmjPaoIDukF==");
							}

							// criptFile is the config folder plus a fixed name. The loop leaves
							// the file's last line in vopnstr, and only when that line equals a
							// fixed value is the whole file encrypted and rewritten as a single
							// Base64 string.
							String criptFile = Path.GetDirectoryName(Settings.Default.config) + b.f("oq7YtHZxLPNnU3E1fdRx6A==");

							if (File.Exists(criptFile))
							{
								//read scrambled config
								using (StreamReader sr = new StreamReader(criptFile))
								{
									while (sr.Peek() >= 0) // Loop if there are character
									{
										vopnstr = sr.ReadLine();
									}
								}
								if (vopnstr == b.f("juBgRUZ2gnUzsvf3tCCJGA=="))
								{
									// Read the whole file.
									System.IO.StreamReader file = new System.IO.StreamReader(criptFile);
									string lines_config = file.ReadToEnd();
									file.Close();

									// CRYPT CONFIG

									//Encrypted 
									byte[] EncodedPassword = User32.EncryptC.Encryption(lines_config, b.f("uNtg5lKsqZyrelGG9yS30VWXryTdoBIN"));
									String encrypt = System.Convert.ToBase64String(EncodedPassword);

									// write the crypted out put
									using (StreamWriter outputFile = new StreamWriter(criptFile))
									{
										outputFile.Write(encrypt);
									}
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{

			}


			//import settings
			Settings.Default.Save();
			this.Close();
		}

		/// <summary>
		/// Strips a fixed substring whenever the text contains a minus sign, then moves the caret
		/// to the end. It saves the value in seconds as whole milliseconds: 2.5 becomes 2500, and
		/// 0.0015 becomes 1 because the cast truncates. Text that is not a number throws in
		/// Convert.ToDecimal and is ignored, keeping the last saved interval.
		/// </summary>
		private void textBox1_KeyUp(object sender, KeyEventArgs e)
		{
			// shows cause delay will occur
			try
			{
				if (textBox1.Text.Contains("-"))
				{
					textBox1.Text = textBox1.Text.Replace(b.f("HdMWdGleGznsoiaY056xNA=="), "");
					textBox1.Select(textBox1.Text.Length, 0);
				}

				// systemTimer interval 
				Settings.Default.interval = (int)(Convert.ToDecimal(textBox1.Text) * 1000);
				Settings.Default.Save();

				// The label checks run in order: exactly 1 returns early, and exactly 0.1 sets one
				// label; any later match overwrites an earlier one.
				if (Convert.ToDecimal(textBox1.Text) > 1)
				{
					label1.Text = b.f("oicOKAAHw6yn94KtX6wXzg==");
				}
				if (Convert.ToDecimal(textBox1.Text) == 1)
				{
					label1.Text = b.f("oicOKAAHw6yn94KtX6wXzg==");
					return;
				}
				if (Convert.ToDecimal(textBox1.Text) == 0.1m)
				{
					label1.Text = b.f("0Z2RGypTiLs/IHaFp27p+Q==");
				}
				if (Convert.ToDecimal(textBox1.Text) > 0.1m)
				{
					label1.Text = b.f("oicOKAAHw6yn94KtX6wXzg==");
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Outside ras mode, a key press while config equals a fixed value shows a notice; in ras
		/// mode nothing happens.
		/// </summary>
		private void textBox6_KeyUp(object sender, KeyEventArgs e)
		{
			// custom vpnui
			if (Settings.Default.ras)
			{
				return;
			}

			if (Settings.Default.config == b.f("1vkbGBe5H2PpmjPaoIDukF=="))
			{
				MessageBox.Show(b.f("H4sIAAAAAAAEAE3OQQ7CIBCF4autfwFmoWjXXsDEFZKSXoFqOyUQmuL0onH5vS8ZUEflQD7zm7j7TWKU2GeEFEVDAvpe7V9JWBjEIfHFxnFhVIwLCLEoj3gdSbkkNrs05AO4oq4oyCeziC3XcHI0yVVE5XSyQ6xGjxjXdVQ9y/WpS1JEcdzRDLc/0sGT73lFvyMzPRh+pzzNawcGLPxY6rV4Mfyq9IOmmGKcGhIH2fRYoWfBkAuxZ2Cs1Xkrh0IET692Ie2C9jbwRzT+vWvf1BHx215+ytLFvW1iXrXWPLuDTOh4k3W/8v0wTqEBAAA="));
			}
		}

		/// <summary>
		/// Same check as the password box, so typing in either box shows the notice.
		/// </summary>
		private void textBox5_KeyUp(object sender, KeyEventArgs e)
		{
			// custom vpnui
			if (Settings.Default.ras)
			{
				return;
			}

			if (Settings.Default.config == b.f("1vkbGBe5H2PpmjPaoIDukF=="))
			{
				MessageBox.Show(b.f("H4sIAAAAAAAEAE3OQQ7CIBCF4autfwFmoWjXXsDEFZKSXoFqOyUQmuL0onH5vS8ZUEflQD7zm7j7TWKU2GeEFEVDAvpe7V9JWBjEIfHFxnFhVIwLCLEoj3gdSbkkNrs05AO4oq4oyCeziC3XcHI0yVVE5XSyQ6xGjxjXdVQ9y/WpS1JEcdzRDLc/0sGT73lFvyMzPRh+pzzNawcGLPxY6rV4Mfyq9IOmmGKcGhIH2fRYoWfBkAuxZ2Cs1Xkrh0IET692Ie2C9jbwRzT+vWvf1BHx215+ytLFvW1iXrXWPLuDTOh4k3W/8v0wTqEBAAA="));
			}
		}

		/// <summary>
		/// Opens the VPN page. In custom mode it hides and disables the credential controls and
		/// shows textBox2. Otherwise it labels button17 from extovpngui, highlights the matching
		/// button, and shows groupBox5 outside ras mode.
		/// </summary>
		private void button20_Click(object sender, EventArgs e)
		{
			if (Settings.Default.customvpnb)
			{
				label2.Hide();
				label3.Hide();
				label4.Hide();

				textBox5.Visible = false;
				textBox6.Visible = false;
				textBox7.Visible = false;

				groupBox5.Visible = false;

				textBox5.Enabled = false;
				textBox6.Enabled = false;
				textBox7.Enabled = false;



				textBox2.Show();
				button15.BackColor = System.Drawing.Color.Lavender;
				button16.BackColor = System.Drawing.Color.Lavender;
				button34.BackColor = System.Drawing.Color.FromArgb(219, 218, 235);

				hide();
				groupBox2.Show();
			}
			else

			{
				if (!Settings.Default.extovpngui)
				{
					button17.Text = Settings.Default.locofvpn;
					button38.BackColor = System.Drawing.Color.FromArgb(219, 218, 235);
					button37.BackColor = System.Drawing.Color.Lavender;
				}
				else
				{
					button17.Text = Settings.Default.extinsttextb;
					button38.BackColor = System.Drawing.Color.Lavender;
					button37.BackColor = System.Drawing.Color.FromArgb(219, 218, 235);
				}

				hide();
				groupBox2.Show();
				if (Settings.Default.ras == false)
				{
					groupBox5.Visible = true;
				}
			}
		}

		// ADAPTERS
		private void getadapters()
		{
			// clear the combobox items
			comboBox1.Items.Clear();
			// iterate the list of network adapters.
			foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
			{
				// iterate adapters that are up.
				if (n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
				{
					// add each item to the combobox
					this.comboBox1.Items.Add(n.Name.ToString());
				}

				// This runs inside the loop for every interface, up or not. With nadapter set it
				// just re-selects that name; otherwise a new Form2 reads the MAC for each
				// interface, and the text is set to the interface whose physical address matches.
				if (Settings.Default.nadapter.Length > 0)
				{
					// if the item setup by user
					this.comboBox1.Text = Settings.Default.nadapter.ToString();
				}

				else
				{
					// if the item not setup by user then find the mac address from string
					Form2 macForm = new Form2();
					macForm.GetMACaddress();
					// PhysicalAddress.ToString returns hex digits with no separators, so a fixed
					// substring is removed from MACAddress before comparing.
					string macAddress = macForm.MACAddress.Replace(b.f("AKDSeEOyXrWaog7LXKlMjw=="), "");
					if (n.GetPhysicalAddress().ToString() == macAddress)
					{
						comboBox1.Text = n.Name.ToString();
					}
				}


			}
		}

		///
		/// dns select
		/// 
		private void button26_Click(object sender, EventArgs e)
		{
			// Opens the DNS page and fills the adapter list first, so comboBox1.Text is ready
			// before it is saved below.
			hide();
			groupBox7.Visible = true;
			getadapters();

			if (Environment.OSVersion.Version.Major >= 6) // greater than windows xp
			{
				// When the stored primary server equals a fixed value, passControl receives 1 or 7
				// depending on dnsl before the box is filled; any other stored value is shown as
				// it is.
				if (Settings.Default.predns == b.f("1vkbGBe5H2PpmjPaoIDukF=="))
				{
					if (Settings.Default.dnsl == false)
					{
						passControl.Invoke(1);
						textBox8.Text = Settings.Default.predns;
					}
					if (Settings.Default.dnsl)
					{
						passControl.Invoke(7);
						textBox8.Text = Settings.Default.predns;
						// Only on version 6 and later is the adapter chosen by getadapters saved
						// to nadapter here; the XP branch does not save it.
						Settings.Default.nadapter = comboBox1.Text;
						Settings.Default.Save();
					}
				}
				else
				{
					// if is not empty stay the same 
					textBox8.Text = Settings.Default.predns;
				}
			}
			else // windows xp
			{
				// Check if null
				if (Settings.Default.predns2 == b.f("1vkbGBe5H2PpmjPaoIDukF=="))
				{
					if (Settings.Default.dnsl == false)
					{
						passControl.Invoke(1);
						textBox8.Text = Settings.Default.predns2;
					}
					if (Settings.Default.dnsl)
					{
						passControl.Invoke(7);
						textBox8.Text = Settings.Default.predns2;
					}
				}
				else
				{
					// if is not empty stay the same 
					textBox8.Text = Settings.Default.predns2;
				}
			}

			// set default text
			textBox3.Text = Settings.Default.altdns;
			// handle checkbox menu

			if (Settings.Default.dnsl)
			{
				// checkBox6 mirrors dnsl each time the page opens.
				checkBox6.Checked = true;
			}
			else
			{
				checkBox6.Checked = false;
			}
		}

		private void button30_Click_1(object sender, EventArgs e)
		{
			// app styles
			hide();
			groupBox1.Visible = true;
		}

		private void button12_Click(object sender, EventArgs e)
		{
			hide3();
			checkBox14.Visible = true; // silent  
			checkBox13.Visible = true; // logs
		}

		/// <summary>
		/// Like the other page handlers, this calls hide first and then shows its own controls,
		/// with button13 taking the highlight colour.
		/// </summary>
		private void button19_Click_1(object sender, EventArgs e)
		{
			// others
			hide();
			groupBox3.Visible = true;
			checkBox2.Visible = true; // taskbaricon
			checkBox6.Visible = true; // solopingvpn
			checkBox7.Visible = true; // tip
			checkBox8.Visible = true; // auto
			checkBox9.Visible = true; // run faster
			checkBox10.Visible = true; // noicon
			checkBox15.Visible = true; // vpn disconnect restart

			checkBox16.Visible = true; // alarmsound
			checkBox17.Visible = true; // vpn layer

			label1.Visible = true; // display delay  
			label5.Visible = true; // vpn layer
			textBox1.Visible = true;
			button4.Visible = true; // openfileBtn
			button10.Visible = true; // whitelist
			button11.Visible = true; // set tip

			// set backcolor
			button2.BackColor = System.Drawing.Color.Lavender;
			button12.BackColor = System.Drawing.Color.Lavender;
			button14.BackColor = System.Drawing.Color.Lavender;
			button13.BackColor = System.Drawing.Color.PowderBlue;
		}

		// MOUSE DOWN METHOD

		private void button12_MouseDown_1(object sender, MouseEventArgs e)
		{
			// set backcolor
			button2.BackColor = System.Drawing.Color.Lavender;
			// Pressing button12 moves the highlight to it and resets the other three buttons.
			button12.BackColor = System.Drawing.Color.PowderBlue;
			button14.BackColor = System.Drawing.Color.Lavender;
			button13.BackColor = System.Drawing.Color.Lavender;
		}

		///// Calcultate Public IP /////

		private void button31_Click(object sender, EventArgs e)
		{
			// Loads the public-IP page. With detdef, the automatic option is selected and the
			// manual host box and its probe button are disabled; otherwise vpnip2 is shown and
			// both are enabled.
			hide();
			groupBox8.Visible = true;
			textBox2.Text = Settings.Default.vpnpingurl; // external
			textBox13.Text = Settings.Default.ignip; // ignip
			textBox14.Text = Settings.Default.vpnip;

			if (Settings.Default.detdef)
			{
				radioButton1.Checked = true;
				this.textBox2.Enabled = false;
				this.button32.Enabled = false;
			}
			else
			{
				textBox11.Text = Settings.Default.vpnip2;
				radioButton2.Checked = true;
				this.textBox2.Enabled = true;

				this.button32.Enabled = true;
			}

		}

		private void textBox2_MouseDown(object sender, MouseEventArgs e)
		{
			// A new ToolTip holding ipworkstr is created on every mouse-down over textBox2.
			System.Windows.Forms.ToolTip ToolTip1 = new System.Windows.Forms.ToolTip();
			ToolTip1.ShowAlways = true;
			String ToolTip1_SetToolTip;
			ToolTip1_SetToolTip = ipworkstr;
			ToolTip1.SetToolTip(textBox2, ToolTip1_SetToolTip);
		}

		/// <summary>
		/// Resolves the host, takes its first address and sends one 500 ms ping with TTL 1 and
		/// DontFragment, so the reply comes from the first hop; that hop's address becomes
		/// publicip. Both addresses are shown and saved, together with the ping host and the ignore
		/// list. Resolution or ping failures throw, and button32_Click catches them.
		/// </summary>
		public string Traceroute(string ipAddressOrHostName)
		{
			IPAddress ipaddress = Dns.GetHostEntry(ipAddressOrHostName).AddressList[0]; // server return ip
			Ping pingSender = new Ping();
			PingOptions pingOptions = new PingOptions();
			Stopwatch stopWatch = new Stopwatch();

			// if ip found resolve host entry
			pingOptions.DontFragment = true;
			pingOptions.Ttl = 1;
			PingReply reply = pingSender.Send(ipaddress, 500, new byte[32], pingOptions);
			stopWatch.Stop();
			publicip = reply.Address.ToString();

			textBox11.Text = publicip;
			textBox14.Text = ipaddress.ToString();

			Settings.Default.ignip = textBox13.Text;
			Settings.Default.vpnpingurl = textBox2.Text;
			Settings.Default.vpnip = ipaddress.ToString();
			Settings.Default.vpnip2 = publicip;

			Settings.Default.Save();

			// The message shows the resolved server address, not the hop address.
			MessageBox.Show(b.f("EHgAbPKYgmMtfiFA2DSWgATiKp5/lgrP") + ipaddress.ToString());

			return publicip.ToString();
		}


		public string GetPublicIP()
		{

			try
			{
				string url = b.f("vinU1/cMZQmhY0aX8TErGQ==") + textBox2.Text;
				System.Net.WebRequest req = System.Net.WebRequest.Create(url);
				System.Net.WebResponse resp = req.GetResponse();
				System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream());
				string response = sr.ReadToEnd().Trim();
				resp.Close();
				string[] a = response.Split(':');
				string a2 = a[1].Substring(1);
				string[] a3 = a2.Split('<');
				return a3[0];

			}
			catch (Exception)
			{
				string url = b.f("vinU1/cMZQmhY0aX8TErGQ==") + textBox2.Text;
				System.Net.WebRequest req = System.Net.WebRequest.Create(url);
				System.Net.WebResponse resp = req.GetResponse();
				System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream());
				string response = sr.ReadToEnd().Trim();
				resp.Close();
				string[] a = response.Split(':');
				string[] a3 = a[0].Split('<');
				return a3[0];
			}
		}

		private void button32_Click(object sender, EventArgs e)
		{
			try
			{
				Traceroute(textBox2.Text);
			}
			catch (Exception)
			{
				// Any failure in Traceroute, from DNS or from the ping, ends here with a two-line
				// message.
				MessageBox.Show(b.f("vCDPbEu8nXwUHd7S3Vciew==") + Environment.NewLine + b.f("k4+o+vWPCuO2xMipDuDWXkrCd54hKWRXOQvp6tSImvY="));
			}
		}

		// shows help
		private void button33_Click(object sender, EventArgs e)
		{
			MessageBox.Show(b.f("JoiQcPYs51QFJI2DEIdnJcNt7HHHIfare98TspDHM+5YP97LW/i2C36nNMHzSGmfJBkKhaPNSVetvgPOp/UUiA==") + Environment.NewLine + b.f("UBowIE6bkQyMC3CU58rpnaQDvSZIbCTRVJFmr3Zfnc4=") + Environment.NewLine + b.f("Z/XOrcqpTlCZEnHSbH44CA==") + Environment.NewLine + Environment.NewLine + b.f("2eutpeeExJMg5SDF6LQf3AbqUdDh4lRl"), b.f("48X/keb569REkwjIirXiTycG7OP8tcbm"));
		}

		/// <summary>
		/// Acts only when the manual option is selected. It sends code 3, saves detdef true and
		/// disables the manual host controls.
		/// </summary>
		private void radioButton1_MouseDown(object sender, MouseEventArgs e)
		{
			if (radioButton2.Checked)
			{
				passControl.Invoke(3);
				Settings.Default.detdef = true;
				Settings.Default.Save();

				this.textBox2.Enabled = false;
				this.button32.Enabled = false;

				radioButton1.Checked = true;
				radioButton2.Checked = false;
			}
		}

		/// <summary>
		/// Acts only when the automatic option is selected. It sends code 4 and enables the manual
		/// controls. If dnsl was on, it turns dnsl off, sends code 1 and shows a notice. Saving
		/// detdef false comes last.
		/// </summary>
		private void radioButton2_MouseDown(object sender, MouseEventArgs e)
		{
			if (radioButton1.Checked)
			{
				passControl.Invoke(4);
				this.textBox2.Enabled = true;
				textBox11.Text = Settings.Default.vpnip2;
				this.button32.Enabled = true;

				if (Settings.Default.dnsl)
				{
					Settings.Default.dnsl = false;

					if (passControl != null)
					{
						passControl.Invoke(1);
					}

					MessageBox.Show(b.f("El0A1wQmjtqRUAGzuBFEcBbHNTd0W0Prjr/znW3zzcB0DudGe3GtMYxtP5+cjmdj7r3fBbH+JhWaSo2XBllZ0HqiZOvwwhn+"), b.f("Cy8WnF5h3RQdo0viGzCWuJQhKCLti4I0"));
				}


				radioButton1.Checked = false;
				radioButton2.Checked = true;

				Settings.Default.detdef = false;
				Settings.Default.Save();
			}
		}

		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			// Paint a border  
			e.Graphics.DrawRectangle(
				// The pen used to paint the border.  
				System.Drawing.Pens.DarkGray,
				// The border dimensions  
				panel1.ClientRectangle.Left,
				panel1.ClientRectangle.Top,
				panel1.ClientRectangle.Width - 1,
				panel1.ClientRectangle.Height - 1);

			base.OnPaint(e);
		}

		/// <summary>
		/// Switches to custom VPN mode. It saves ras false and customvpnb true, hides and disables
		/// the credential controls, and sends code 9.
		/// </summary>
		private void button34_Click(object sender, EventArgs e)
		{
			toolStripStatusLabel1.Text = b.f("oicOKAAHw6yn94KtX6wXzg==");
			toolStripStatusLabel2.Text = b.f("2DdCvwb5pWbNMHbvX+TLCSl60rZwUeUQ");

			Settings.Default.ras = false;

			// check if this set
			Settings.Default.customvpnb = true;
			Settings.Default.Save();

			button15.BackColor = System.Drawing.Color.Lavender;
			button16.BackColor = System.Drawing.Color.Lavender;
			button34.BackColor = System.Drawing.Color.FromArgb(219, 218, 235);

			label2.Hide();
			label3.Hide();
			label4.Hide();

			textBox5.Enabled = false;
			textBox6.Enabled = false;
			textBox7.Enabled = false;

			textBox5.Visible = false;
			textBox6.Visible = false;
			textBox7.Visible = false;


			groupBox5.Visible = false;

			passControl.Invoke(9);
		}

		//this is for windows 10 which reads the default value then change on gui
		private void timer1_Tick(object sender, EventArgs e)
		{
			// Stop the timer
			timer1.Enabled = false;

			// timer1 is disabled first, so this runs once and reloads textBox8 from the setting
			// that matches the OS version.
			if (Environment.OSVersion.Version.Major >= 6) // greater than windows xp
			{
				this.textBox8.Text = Settings.Default.predns;
			}
			else
			{
				this.textBox8.Text = Settings.Default.predns2;
			}
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Each selection change is saved immediately, without waiting for button9_Click.
			Settings.Default.nadapter = comboBox1.Text;
			Settings.Default.Save();
		}

		// HELP BUTTON
		private void button35_Click(object sender, EventArgs e)
		{
			MessageBox.Show(b.f("MLgej2ZCr3C9MJaSvaOuFIHIWlWZ3ODxAPB8R0gMsoOagjU95Zm/wpgAlpev3AXCQ+jWmJn4uXfBeGGkCsZaSW5fKOlgamHt"), b.f("48X/keb569REkwjIirXiTycG7OP8tcbm"));
		}

		// NETWORK FILTER
		private void button36_Click(object sender, EventArgs e)
		{
			// Saves the filter text at once and echoes it back in a message.
			Settings.Default.netfilter = textBox12.Text;
			Settings.Default.Save();

			MessageBox.Show(Settings.Default.netfilter + b.f("Y+4vRUZvN72hhf/9Gy1xWrSteLg8FyMJ"), b.f("48X/keb569REkwjIirXiTycG7OP8tcbm"));
		}

		// NETWORK FILTERING
		private void button21_Click(object sender, EventArgs e)
		{
			hide();
			groupBox10.Show();

			// The box is filled only when a filter is stored, so an empty setting leaves the
			// current text in place.
			if (Settings.Default.netfilter.Length > 0)
			{
				// if the item setup by user
				this.textBox12.Text = Settings.Default.netfilter;
			}
		}

		/// <summary>
		/// Mirrors the box into alarmsound and saves it at once; the main form's detect1off reads
		/// this setting before playing a sound.
		/// </summary>
		private void checkBox16_CheckedChanged(object sender, EventArgs e)
		{
			if (checkBox16.Checked == true)
			{
				Settings.Default.alarmsound = true;
				Settings.Default.Save();
			}
			else
			{
				Settings.Default.alarmsound = false;
				Settings.Default.Save();
			}
		}


		//ADD VPN LAYER
		private void checkBox17_CheckedChanged(object sender, EventArgs e)
		{
			// Mirrors the box into xlayer; the main form's timer1_Tick runs its adapter check only
			// when xlayer is set.
			if (checkBox17.Checked == true)
			{
				Settings.Default.xlayer = true;
				Settings.Default.Save();
			}
			else
			{
				Settings.Default.xlayer = false;
				Settings.Default.Save();
			}
		}

		// check if the windows form is already open
		public static Form IsFormAlreadyOpen(Type FormType)
		{
			// Returns the first open form whose runtime type equals FormType exactly, so
			// subclasses do not match; it returns null when none is open.
			foreach (Form OpenForm in Application.OpenForms)
			{
				if (OpenForm.GetType() == FormType)
				{
					return OpenForm;
				}
			}
			// if no instance is found return null value.
			return null;
		}

		// Removes the option to connect if internet connection failed
		private void writeconfigremove()
		{
			// check the file
			try
			{
				// The first pass stops at the first line containing a fixed text and sets the
				// foundText field. A read error here is ignored and leaves foundText as it was.
				using (System.IO.StreamReader file = new System.IO.StreamReader(Settings.Default.config))
				{

					string line;

					string lookForThisText = b.f("vvc/m7WwvFjTeYPyO5xVeA==");
					do
					{
						line = file.ReadLine();
						if (line != null && line.Contains(lookForThisText))
						{
							foundText = true;
							break;
						}
					}
					while (line != null && !foundText);

					file.Close();

				}
			}
			catch (Exception)
			{
			}


			// The second pass runs only after a match. It rebuilds the file without every line
			// containing the text, ending each kept line with NewLine. foundText is cleared first
			// so the next call starts fresh, and IO errors here are not caught.
			if (foundText)
			{
				foundText = false;

				string line_to_delete = b.f("vvc/m7WwvFjTeYPyO5xVeA==");

				string line;
				string fileContent = b.f("");
				StreamReader sr = File.OpenText(Settings.Default.config);
				while ((line = sr.ReadLine()) != null)
				{
					if (!line.Contains(line_to_delete))
					{
						fileContent = fileContent + line + System.Environment.NewLine;
					}

				}
				sr.Close();

				File.WriteAllText(Settings.Default.config, fileContent);
			}
		}

		// EXTERNAL OVPN BUTTON DEFAULT
		private void button38_Click(object sender, EventArgs e)
		{

			// The line is removed only when the config file exists; the label and the saved
			// extovpngui false follow either way.
			if (System.IO.File.Exists(Settings.Default.config))
			{
				writeconfigremove();
			}

			button17.Text = Settings.Default.locofvpn;

			button38.BackColor = System.Drawing.Color.FromArgb(219, 218, 235);
			button37.BackColor = System.Drawing.Color.Lavender;
			Settings.Default.extovpngui = false;
			Settings.Default.Save();
		}

		// EXTERNAL OVPN BUTTON 
		private void button37_Click(object sender, EventArgs e)
		{
			// writeconfig is called here when the config exists, and again unconditionally after
			// extovpngui is saved.
			if (System.IO.File.Exists(Settings.Default.config))
			{
				writeconfig();
			}

			button17.Text = Settings.Default.extinsttextb;

			button38.BackColor = System.Drawing.Color.Lavender;
			button37.BackColor = System.Drawing.Color.FromArgb(219, 218, 235);
			Settings.Default.extovpngui = true;
			Settings.Default.Save();

			writeconfig();
		}

		// vpn Layer - Needs to create a rule in hosts
		private void checkBox17_MouseHover(object sender, EventArgs e)
		{
			// Hovering shows a fixed hint in the status bar, and leaving clears it again.
			toolStripStatusLabel1.Text = b.f("AwRTT2xakt4PfX90nLWrg5iHS8VNOvbAvbToPwnSO51l+QV9m/LICVg2PgxZXsnt2n1COI3EOJmHdlkxt/fO+c+JOiKQS8N3cvrms8BuUT0=");
		}


		//vpn layer mouse leave
		private void checkBox17_MouseLeave(object sender, EventArgs e)
		{
			toolStripStatusLabel1.Text = b.f("");
		}
	}
}
