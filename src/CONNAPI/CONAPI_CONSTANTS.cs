using System;


namespace CONNAPI
{
    /// <summary>
    /// Abstract so it is never instantiated; its members are read only through the type name. Apart
    /// from the API version, the values are bit flags grouped by purpose, and the groups reuse the
    /// same bits. For example, 0x01 is CONAPI_UNREGISTER, CONAPI_MEDIA_ALL, CONAPI_DEVICE_ADDED,
    /// CONAPI_CONNECTION_ADDED, CONA_DELETE_FOLDER_WITH_FILES, CONAPI_DEVICE_UNPAIRED,
    /// CONARefreshDeviceMemoryValuesNtf and CONA_APPLICATION_TYPE_SIS, and CONAPI_DEVICE_UPDATED
    /// and CONAPI_DEVICE_RENAMED are both 0x04. A value therefore means something only within its
    /// own group, and mixing flags from different groups silently yields a different meaning.
    /// Within one group the bits are distinct and can be combined with OR: CONAPI_MEDIA_IRDA |
    /// CONAPI_MEDIA_USB is 0x12, and CONA_DIRECT_PC_TO_PHONE | CONA_OVERWRITE is 0x14.
    /// CONAPI_REGISTER, CONAPI_DEVICE_LIST_UPDATED and CONA_DELETE_FOLDER_EMPTY are zero, so a
    /// bitwise AND test can never detect them; compare them with equality instead.
    /// </summary>
    abstract class CONAPI_CONSTANTS
    {
        /// version of CONNAPI API
        public const int CONA_API_VERSION = 11;
        /// register notificator to CONNAPI
        public const UInt32 CONAPI_REGISTER = 0x00;
        /// unregister notificator from CONNAPI
        public const UInt32 CONAPI_UNREGISTER = 0x01;
        /// all medias to search
        public const UInt32 CONAPI_MEDIA_ALL = 0x01;
        /// irda media
        public const UInt32 CONAPI_MEDIA_IRDA = 0x02;
        /// cable media
        public const UInt32 CONAPI_MEDIA_SERIAL = 0x04;
        /// bluetooth media
        public const UInt32 CONAPI_MEDIA_BLUETOOTH = 0x08;
        /// usb media
        public const UInt32 CONAPI_MEDIA_USB = 0x10;
        /// list of available devices has been updated
        public const UInt32 CONAPI_DEVICE_LIST_UPDATED = 0x00;
        /// new device has joined the list of available devices
        public const UInt32 CONAPI_DEVICE_ADDED = 0x01;
        /// previously available device has been removed from
        /// the list of available devices
        public const UInt32 CONAPI_DEVICE_REMOVED = 0x02;
        /// parameters of the device have been updated
        public const UInt32 CONAPI_DEVICE_UPDATED = 0x04;
        /// connection with device has been established
        public const UInt32 CONAPI_CONNECTION_ADDED = 0x01;
        /// connection with remote device is lost
        public const UInt32 CONAPI_CONNECTION_REMOVED = 0x02;
        /// name of device has been changed to new name
        public const UInt32 CONAPI_DEVICE_RENAMED = 0x04;
        /// delete folder means delete empty folder only
        public const UInt32 CONA_DELETE_FOLDER_EMPTY = 0x00;
        /// delete folder means delete folder and all content inside
        public const UInt32 CONA_DELETE_FOLDER_WITH_FILES = 0x01;
        /// direction of transfer is phone to pc
        public const UInt32 CONA_DIRECT_PHONE_TO_PC = 0x02;
        /// direction of transfer is pc to phone
        public const UInt32 CONA_DIRECT_PC_TO_PHONE = 0x04;
        /// direction of transfer is phone to phone
        public const UInt32 CONA_DIRECT_PHONE_TO_PHONE = 0x08;
        /// overwrite existing files at destination
        public const UInt32 CONA_OVERWRITE = 0x10;
        /// rename new files (files with the same name)
        public const UInt32 CONA_RENAME = 0x20;
        /// content of device type to transfer 
        public const UInt32 CONA_TRANSFER_ALL = 0x40;
        /// force to use cache only in conver folder when searching
        public const UInt32 CONA_FIND_USE_CACHE = 0x80;
        /// allow to use read operation with folder or file
        public const UInt32 CONA_FPERM_READ = 0x100;
        /// allow to use write operation with folder or file
        public const UInt32 CONA_FPERM_WRITE = 0x200;
        /// allow to use delete operation with folder or file
        public const UInt32 CONA_FPERM_DELETE = 0x400;
        /// combinateview of permission for folder
        public const UInt32 CONA_FPERM_FOLDER = 0x800;
        /// combinateview of permission for drive
        public const UInt32 CONA_FPERM_DRIVE = 0x1000;
        /// found folder is a default folder such as music, pictures, videos...
        public const UInt32 CONA_DEFAULT_FOLDER = 0x10000;
        /// report that the device is unpaired at the moment
        public const UInt32 CONAPI_DEVICE_UNPAIRED = 0x00000001;
        /// report that the device is paired at the moment
        public const UInt32 CONAPI_DEVICE_PAIRED = 0x00000002;
        /// report that the device is marked as
        /// PCSuite trusted at the moment
        public const UInt32 CONAPI_DEVICE_PCSUITE_TRUSTED = 0x00000004;
        /// allow CONNAPI do get information from phones file system 
        /// but uses local cache (if it's exist) instead of reading 
        /// all information from phone again.
        public const UInt32 CONAPI_ALLOW_TO_USE_CACHE = 0x00001000;
        /// get all phones
        public const UInt32 CONAPI_GET_ALL_PHONES = 0x00002000;
        /// get phones that are paired (bonded) with PC
        public const UInt32 CONAPI_GET_PAIRED_PHONES = 0x00004000;
        /// get phones that are PCSuite trusted
        public const UInt32 CONAPI_GET_TRUSTED_PHONES = 0x00008000;
        /// connects and Pairs the phone to PC.
        public const UInt32 CONAPI_PAIR_DEVICE = 0x00000100;
        /// unpairs paired/bonded phone, 
        /// removes phone from list of known bonded devices
        public const UInt32 CONAPI_UNPAIR_DEVICE = 0x00000200;
        /// sets phone as trusted device, enables connection to 
        /// remote device when data cable connection is detected
        public const UInt32 CONAPI_SET_PCSUITE_TRUSTED = 0x00000400;
        /// disconnects phone and unsets phone from trusted list
        public const UInt32 CONAPI_SET_PCSUITE_UNTRUSTED = 0x00000800;
        /// Mask for "Refresh Device Memory Values" notifications.
        public const UInt32 CONARefreshDeviceMemoryValuesNtf = 0x00000001;
        /// Mask for "Set Current Folder" notifications
        public const UInt32 CONASetCurrentFolderNtf = 0x00000002;
        /// Mask for "Find Begin" notifications
        public const UInt32 CONAFindBeginNtf = 0x00000004;
        /// Mask for "Create Folder" notifications
        public const UInt32 CONACreateFolderNtf = 0x00000008;
        /// Mask for "Delete Folder" notifications
        public const UInt32 CONADeleteFolderNtf = 0x00000010;
        /// Mask for "Rename Folder" notifications
        public const UInt32 CONARenameFolderNtf = 0x00000020;
        /// Mask for "Get File Info" notifications
        public const UInt32 CONAGetFileInfoNtf = 0x00000040;
        /// Mask for "Delete File" notifications
        public const UInt32 CONADeleteFileNtf = 0x00000080;
        /// Mask for "Move File" notifications
        public const UInt32 CONAMoveFileNtf = 0x00000100;
        /// Mask for "Copy File" notifications
        public const UInt32 CONACopyFileNtf = 0x00000200;
        /// Mask for "Rename File" notifications
        public const UInt32 CONARenameFileNtf = 0x00000400;
        /// Mask for "Read File" notifications
        public const UInt32 CONAReadFileNtf = 0x00000800;
        /// Mask for "Write File" notifications
        public const UInt32 CONAWriteFileNtf = 0x00001000;
        /// Mask for "connection is lost" notification
        public const UInt32 CONAConnectionLostNtf = 0x00002000;
        /// Mask for "Install Application" notification
        public const UInt32 CONAInstallApplicationNtf = 0x00004000;
        /// SIS application type
        public const UInt32 CONA_APPLICATION_TYPE_SIS = 0x01;
        /// Java application type
        public const UInt32 CONA_APPLICATION_TYPE_JAVA = 0x02;
  }
}
