namespace PMM1003Config
{
    /// <summary>
    /// Default settings for one gateway unit; the parameterless constructor needs C# 10, and
    /// default(PMMSERIAL) skips it and leaves every field zero or null.
    /// </summary>
    public struct PMMSERIAL
    {


        public short PortStopBit;      // 10-	StopBits 1- 1 bit, 2- 2 bits, 5-1.5bits
        public short PortDataBit;   // 8-	The data bit of PMM1003 serial port. 7-7 bits, 8- 8 bits	
        public short PortParity; // 3-	Parity, Parity bit setting of the serial port, 1-odd, 2-even, 3- no	
        public short PortName;   // 1-	First PMM1003S only supports 1 Serial port's value is 1, other serial port numbers are temporarily retained.
        /// <summary>
        /// Packed serial setting as it is sent to the device; it is not kept in step with the
        /// separate parity, data bit and stop bit fields.
        /// </summary>
        public long SerialConfig; // 1043-	DCM Link: 1043 decimal values ​​representing odd parity, 7 data bits, 2 stop bits, 9600 baud rate. 
        public long BaudRate;    // 9600- baud rate 9600, 115200,  19200, 38400, 57600
        public int TXPin;        // 35-	Not required for DCM1023. If part of the commands are used in I/O pins control system they will apply to serial no Ethernet the PMM1003 module	
        public int RXPin;        // 36-	Not required for DCM1023.
        public int SerialSelectionPin; // 1-	Not required for DCM1023.	
        public int SerialPort;   // 1-	DCM1023 only supports one port id.
        public int Interface;    // 485- for DCM1023 set to 485	
        /// <summary>
        /// Only four bytes are held, matching what ConvertMacToDecimal packs.
        /// </summary>
        public byte MACAddress01;  // Unit MAC Address1
        public byte MACAddress02; // Unit MAC Address2
        public byte MACAddress03;// Unit MAC Address3
        public byte MACAddress04;// Unit MAC Address4 
        /// <summary>
        /// Stored as short, so each part needs a cast to int before it is passed to
        /// ConvertIPToDecimal.
        /// </summary>
        public short IpAddress01; // Unit Ip Address 1
        public short IpAddress02;// Unit Ip Address 2
        public short IpAddress03;// Unit Ip Address 3
        public short IpAddress04;// Unit Ip Address 4
        public short SubnetMask01;// Unit SubnetMask1
        public short SubnetMask02;// Unit SubnetMask2
        public short SubnetMask03;// Unit SubnetMask3
        public short SubnetMask04;// Unit SubnetMask4
        public short GateWay01;  // Unit GateWay1
        public short GateWay02; // Unit GateWay2
        public short GateWay03; // Unit GateWay3
        public short GateWay04; // Unit GateWay4
        public byte DNS101;     // Unit DNS1
        public byte DNS102; // Unit DNS2 
        public byte DNS103; // Unit DNS3 
        public byte DNS104; // Unit DNS4
        public byte DNS201; // Unit DNS1 Server 2
        public byte DNS202; // Unit DNS2 Server 2
        public byte DNS203; // Unit DNS3 Server 2
        public byte DNS204; // Unit DNS4 Server 2
        public short Port01;  // Sub Port 1
        public short Port02;  // Sub Port 2
        public short Port03;  // Sub Port 3
        public short Port04;  // Sub Port 4 
        public int PortID;     // Which port does this device reside on.
        public int PacketSize; // Packet size per message
        public int RemoteIP;   //IP Address of Remote Unit (P2P)
        /// <summary>
        /// These flags are bits of one settings word; the names of the spares follow the word
        /// number and bit position.
        /// </summary>
        public bool EnabledEthernet;      // word 3100 bit 00
        public bool EnableSerial;     // word 3100 bit 01
        public bool SerialServer;     // word 3100 bit 02
        public bool PeerToPeer;       // word 3100 bit 03
        public bool spare3104;
        /// <summary>
        /// The word and bit numbers in the trailing comments do not follow the field names.
        /// </summary>
        public bool spare3105;          // word 3101 bit 01
        public bool spare3106;          // word 3101 bit 02
        public bool spare3107;          // word 3101 bit 03
        public bool spare3108;          // word 3101 bit 04
        public bool spare3109;          // word 3101 bit 04
        public bool spare3110;          // word 3101 bit 04
        public bool spare3111;          // word 3101 bit 04
        public bool spare3112;          // word 3101 bit 04
        public bool spare3113;          // word 3101 bit 03
        public bool IsEthernet; // Set true if forwarding as Ethernet else Serial
        public bool IsRunning;  // True if forwarding as serial/Ethernet is running 
        public string Item01ToWrite; // Port ID of the source going to write to. Devices on the serial port can only write to serial and Devices on the Ethernet can only write to Ethernet while not in P2P Serial->Serial Mode =3
        public string CmdWrite_Serial; // command to write to EEPROM and Config module. This command is sent regardless of configurationMode being P2P or Server and via Serial port or normal Ethernet port
        public string CmdRead_Serial; // command to read to EEPROM and Config module. This command is sent regardless of configurationMode being P2P or Server and via Serial port or normal Ethernet port

        public PMMSERIAL()
        {
            PortStopBit = 10;
            PortDataBit = 8;
            PortParity = 3;
            PortName = 1;
            SerialConfig = 1043;
            BaudRate = 9600;
            TXPin = 35;
            RXPin = 36;
            SerialSelectionPin = 1;
            SerialPort = 1;
            Interface = 485;
            MACAddress01 = 192;
            MACAddress02 = 192;
            MACAddress03 = 192;
            MACAddress04 = 192;
            IpAddress01 = 192;
            IpAddress02 = 168;
            IpAddress03 = 1;
            IpAddress04 = 110;
            SubnetMask01 = 255;
            SubnetMask02 = 255;
            SubnetMask03 = 255;
            SubnetMask04 = 255;
            GateWay01 = 192;
            GateWay02 = 168;
            GateWay03 = 0;
            GateWay04 = 1;
            DNS101 = 8;
            DNS102 = 8;
            DNS103 = 8;
            DNS104 = 8;
            DNS201 = 8;
            DNS202 = 8;
            DNS203 = 0;
            DNS204 = 0;
            Port01 = 502;
            Port02 = 503;
            Port03 = 504;
            Port04 = 505;
            PortID = 0;
            PacketSize = 0;
            RemoteIP = 0;
            EnabledEthernet = false;
            EnableSerial = false;
            SerialServer = false;
            PeerToPeer = false;
            spare3104 = false;
            spare3105 = false;
            spare3106 = false;
            spare3107 = false;
            spare3108 = false;
            spare3109 = false;
            spare3110 = false;
            spare3111 = false;
            spare3112 = false;
            spare3113 = false;
            IsEthernet = false;
            IsRunning = false;
            Item01ToWrite = "110";
            // Comma-separated write frame: command id, then decimal-packed values; the address
            // fields use ConvertIPToDecimal's low-byte-first order, so 1677830336 is
            // 192.168.1.100.
            CmdWrite_Serial = "110,000,16779265,524289,9600,35,36,1,1,485,845440125,1677830336,4294967295,838926784,134744072,33687560,32965110,33096184,0,0,0,32771";
            // Read frame, sent under command id 111, which is one above the write command id.
            CmdRead_Serial = "111,000,000";
        }
    }


}
