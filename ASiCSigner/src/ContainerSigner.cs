/*
 * Creates, co-signs, extends and verifies ASiC containers through one library object and a signing
 * certificate held for the life of the instance. Each write operation first checks its inputs. It
 * then hands Helper.WriteContainerSafely two delegates: one writes the container to the temporary
 * path it receives, and one checks the path it receives. New signatures are checked by
 * verifyNewSignature, which expects exactly one more signature than before and one that matches
 * this certificate. Extending expects the signature count to stay the same. The instance owns at
 * most one certificate, which Dispose releases.
 */
namespace ASiCSigner
{
	internal sealed class ContainerSigner : System.IDisposable
	{
		private readonly SignLib.Asic.AsicSignature asic;
		private readonly Settings settings;
		/// <summary>
		/// The certificate this instance must release in Dispose. It may be null, and it is kept
		/// apart from DigitalSignatureCertificate, which Dispose does not release.
		/// </summary>
		private readonly System.Security.Cryptography.X509Certificates.X509Certificate2 ownedCertificate;

		public string SignatureFormat { get; private set; }

		public System.Security.Cryptography.X509Certificates.X509Certificate2 DigitalSignatureCertificate { get; private set; }

		public ContainerSigner(Settings settings,
			System.Security.Cryptography.X509Certificates.X509Certificate2 certificate,
			System.Security.Cryptography.X509Certificates.X509Certificate2 ownedCertificate,
			SignLib.Asic.AsicSignature asic)
		{
			this.settings = settings;
			// The format is copied once at construction, so a later change to
			// settings.SignatureFormat does not change this property.
			SignatureFormat = settings.SignatureFormat;
			DigitalSignatureCertificate = certificate;
			this.ownedCertificate = ownedCertificate;
			this.asic = asic;
		}

		private void checkCanSign()
		{
			// Every operation that adds a signature calls this. ExtendContainer does not, so a
			// signer without a certificate can still add archive time-stamps.
			if(DigitalSignatureCertificate == null) throw new System.InvalidOperationException("The signing certificate is not loaded.");
		}

		public void CreateContainer(System.Collections.Generic.IList<string> files, string outputFile)
		{
			checkCanSign();
			// An empty list is rejected before any file is touched. The output path is only
			// compared with each input, not checked for existence.
			if(files.Count == 0) throw new System.ArgumentException("Select at least one file to sign.");

			var containerFiles = new System.Collections.Generic.List<System.IO.FileInfo>();
			var names = new System.Collections.Generic.List<string>();
			foreach(var file in files)
			{
				var fileInfo = new System.IO.FileInfo(file);
				if(!fileInfo.Exists) throw new System.IO.FileNotFoundException("The file to sign does not exist: " + file);
				// The output cannot also be an input, since the container written to outputFile
				// would then replace one of the files it signs.
				if(Helper.IsSamePath(file, outputFile)) throw new System.ArgumentException("The container cannot be one of the signed files: " + file);
				Helper.CheckContainerName(fileInfo.Name);
				containerFiles.Add(fileInfo);
				// Only the bare file name goes into names, so C:\a\x.txt and C:\b\x.txt both give
				// x.txt, and that is what the duplicate check below sees.
				names.Add(fileInfo.Name);
			}

			Helper.CheckDuplicateNames(names);
			Helper.CheckInputSize(containerFiles);
			// FullName is absolute, so relative inputs are resolved against the current folder
			// here, before the library sees them.
			var paths = new string[containerFiles.Count];
			for(var i = 0; i < containerFiles.Count; i++)
				paths[i] = containerFiles[i].FullName;

			Helper.WriteContainerSafely(settings, true, outputFile, delegate(string temporaryFile)
			{
				asic.CreateContainer(paths, temporaryFile);
			}, delegate(string temporaryFile)
			{
				// With zero previous signatures, the new container must hold exactly one, made
				// with this certificate.
				verifyNewSignature(temporaryFile, 0);
			});
		}

		public int CreateContainerFromFolder(string folder, string outputFile)
		{
			checkCanSign();
			if(!System.IO.Directory.Exists(folder)) throw new System.IO.DirectoryNotFoundException("The source folder does not exist: " + folder);
			if(Helper.IsInsideFolder(outputFile, folder)) throw new System.ArgumentException("The container cannot be created inside the signed folder: it would be signed too the next time. Select a destination outside the folder.");
			var files = Helper.GetFolderFiles(folder);
			if(files.Count == 0) throw new System.ArgumentException("The folder has no files to sign (the hidden and system files are not signed): " + folder);

			var names = new System.Collections.Generic.List<string>();
			foreach(var file in files)
			{
				// names is built in the same order as files, and the dictionary below pairs them
				// by index, so the two lists must stay aligned.
				var name = Helper.GetContainerName(folder, file.FullName);
				Helper.CheckContainerName(name);
				names.Add(name);
			}

			Helper.CheckDuplicateNames(names);
			Helper.CheckInputSize(files);
			Helper.WriteContainerSafely(settings, true, outputFile, delegate(string temporaryFile)
			{
				// Every file is read fully into memory here, after CheckInputSize has already run
				// on the same list.
				var dataFiles = new System.Collections.Generic.Dictionary<string, byte[]>();
				for(var i = 0; i < files.Count; i++)
					dataFiles.Add(names[i], System.IO.File.ReadAllBytes(files[i].FullName));

				System.IO.File.WriteAllBytes(temporaryFile, asic.CreateContainer(dataFiles));
			}, delegate(string temporaryFile)
			{
				verifyNewSignature(temporaryFile, 0);
			});
			// The count is returned for the caller's report; it equals the number of entries given
			// to the library.
			return files.Count;
		}

		public void CoSignContainer(string inputContainer, string outputContainer)
		{
			checkCanSign();
			if(!System.IO.File.Exists(inputContainer)) throw new System.IO.FileNotFoundException("The container does not exist: " + inputContainer);

			// Co-signing is refused when the existing container does not verify. The signature
			// count read here is the baseline for the check after writing.
			var verification = ContainerVerification.Verify(asic, inputContainer);
			if(!verification.IsValid) throw new ContainerNotValidException("The container is not co-signed because " + verification.Error + " A new signature must not be added to a container that was changed or whose signatures are not valid.");

			var signaturesCount = verification.SignaturesCount;

			Helper.WriteContainerSafely(settings, true, outputContainer, delegate(string temporaryFile)
			{
				asic.AddSignature(inputContainer, temporaryFile);
			}, delegate(string temporaryFile)
			{
				// Example: a container with 2 valid signatures must have exactly 3 afterwards.
				verifyNewSignature(temporaryFile, signaturesCount);
			});
		}

		public void ExtendContainer(string inputContainer, string outputContainer)
		{
			if(!System.IO.File.Exists(inputContainer)) throw new System.IO.FileNotFoundException("The container does not exist: " + inputContainer);
			// Extending adds an archive time-stamp, not a signature, so no certificate check is
			// made. The input must already carry an archive time-stamp, or
			// NoArchiveTimestampException is thrown, which folder runs count as a skip.
			if(!Helper.HasArchiveTimestamp(inputContainer)) throw new NoArchiveTimestampException();

			// The count comes straight from the library without a prior validity check; it is only
			// compared with the count after writing.
			var signaturesCount = asic.GetNumberOfSignatures(inputContainer);

			Helper.WriteContainerSafely(settings, false, outputContainer, delegate(string temporaryFile)
			{
				asic.AddArchiveTimestamp(inputContainer, temporaryFile);
			}, delegate(string temporaryFile)
			{
				var verification = ContainerVerification.Verify(asic, temporaryFile);
				if(!verification.IsValid) throw new SignatureVerificationException(verification.Error);
				// Extending must neither add nor drop signatures, so any difference in the count
				// fails the operation.
				if(verification.SignaturesCount != signaturesCount) throw new SignatureVerificationException("the container has " + verification.SignaturesCount + " signatures instead of " + signaturesCount);
			});
		}

		public ContainerVerification Verify(string container)
		{
			return ContainerVerification.Verify(asic, container);
		}

		/// <summary>
		/// Records the first failing condition in error and raises a single
		/// SignatureVerificationException with it. Any exception from the library becomes the same
		/// type with its message, so callers see one kind of failure.
		/// </summary>
		private void verifyNewSignature(string container, int previousSignaturesCount)
		{
			string error;
			try
			{
				var verification = ContainerVerification.Verify(asic, container);
				// The order matters: overall validity first, then the count, then that a signature
				// matches DigitalSignatureCertificate. Only the first problem found is reported.
				if(!verification.IsValid) error = verification.Error;
				else if(verification.SignaturesCount != previousSignaturesCount + 1) error = "the container has " + verification.SignaturesCount + " signatures instead of " + (previousSignaturesCount + 1);
				else if(!asic.VerifyDigitalSignature(container, DigitalSignatureCertificate)) error = "the container has no valid signature created with the signing certificate";
				else error = null;
			}
			catch(System.Exception ex)
			{
				error = ex.Message;
			}

			if(error != null) throw new SignatureVerificationException(error);
		}

		public void Dispose()
		{
			// Only ownedCertificate is released. DigitalSignatureCertificate is left alone unless
			// it is the same object.
			if(ownedCertificate != null) ownedCertificate.Dispose();
		}
	}
}
